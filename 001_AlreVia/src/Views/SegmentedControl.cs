/*
 * Builds a single-row Grid of equal-width tappable labels, one per option, and keeps their colors
 * in step with the selected index. Adding or removing options in the default collection, replacing
 * Children, or changing FontSize rebuilds every label through Build. Changing the selection or any
 * of the three colors only recolors the existing labels through UpdateColors. A tap sets
 * SelectedSegment, which recolors the labels, and then raises OnSegmentSelected with the tapped
 * index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// セグメント切り替え、項目のタップでSelectedSegmentを変えてOnSegmentSelectedを発生させる
    /// </summary>
    public class SegmentedControl : ContentView
    {
        /// <summary>
        /// Any int is accepted, so -1 or a value past the last option leaves every label
        /// unselected. Setting the same value again does not call UpdateColors, because
        /// propertyChanged fires only on a change.
        /// </summary>
        public static readonly BindableProperty SelectedSegmentProperty =
            BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(SegmentedControl), 0,
                propertyChanged: (bindable, oldValue, newValue) => ((SegmentedControl)bindable).UpdateColors());

        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(SegmentedControl), Color.Blue,
                propertyChanged: (bindable, oldValue, newValue) => ((SegmentedControl)bindable).UpdateColors());

        public static readonly BindableProperty SelectedTextColorProperty =
            BindableProperty.Create(nameof(SelectedTextColor), typeof(Color), typeof(SegmentedControl), Color.White,
                propertyChanged: (bindable, oldValue, newValue) => ((SegmentedControl)bindable).UpdateColors());

        public static readonly BindableProperty DisabledColorProperty =
            BindableProperty.Create(nameof(DisabledColor), typeof(Color), typeof(SegmentedControl), Color.Gray,
                propertyChanged: (bindable, oldValue, newValue) => ((SegmentedControl)bindable).UpdateColors());

        /// <summary>
        /// The font size is fixed into each label when the label is created, so a change has to
        /// rebuild the labels rather than recolor them.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SegmentedControl), 14d,
                propertyChanged: (bindable, oldValue, newValue) => ((SegmentedControl)bindable).Build());

        /// <summary>
        /// セグメントが選択されたとき
        /// </summary>
        public event EventHandler<SegmentSelectEventArgs> OnSegmentSelected;

        readonly Grid bar = new Grid { ColumnSpacing = 0 };
        /// <summary>
        /// This is either the ObservableCollection made in the constructor, whose changes trigger
        /// Build, or a list assigned through Children. An assigned list is not watched, so adding
        /// to it later does not rebuild the labels.
        /// </summary>
        IList<SegmentedControlOption> children;

        public SegmentedControl()
        {
            var options = new ObservableCollection<SegmentedControlOption>();
            // Each add, remove or replace rebuilds all labels, so three options added one by one
            // from XAML build the bar three times.
            options.CollectionChanged += (sender, e) => Build();
            children = options;
            Content = bar;
        }

        /// <summary>
        /// 項目
        /// </summary>
        public IList<SegmentedControlOption> Children
        {
            get { return children; }
            set
            {
                children = value;
                // Rebuilding at once means that assigning null leaves an empty bar.
                Build();
            }
        }

        /// <summary>
        /// 選択中のセグメントの番号
        /// </summary>
        public int SelectedSegment
        {
            get { return (int)GetValue(SelectedSegmentProperty); }
            set { SetValue(SelectedSegmentProperty, value); }
        }

        /// <summary>
        /// 選択中の背景色・未選択の文字色
        /// </summary>
        public Color TintColor
        {
            get { return (Color)GetValue(TintColorProperty); }
            set { SetValue(TintColorProperty, value); }
        }

        /// <summary>
        /// 選択中の文字色
        /// </summary>
        public Color SelectedTextColor
        {
            get { return (Color)GetValue(SelectedTextColorProperty); }
            set { SetValue(SelectedTextColorProperty, value); }
        }

        /// <summary>
        /// 使用不可のときの色
        /// </summary>
        public Color DisabledColor
        {
            get { return (Color)GetValue(DisabledColorProperty); }
            set { SetValue(DisabledColorProperty, value); }
        }

        /// <summary>
        /// 文字の大きさ
        /// </summary>
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        /// <summary>
        /// 項目ごとのラベルを作り直す
        /// </summary>
        void Build()
        {
            // Clearing both the labels and the column definitions keeps the column count equal to
            // the option count. With no options, the bar stays empty.
            bar.Children.Clear();
            bar.ColumnDefinitions.Clear();
            if (children == null)
            {
                return;
            }

            for (int i = 0; i < children.Count; i++)
            {
                // Copies the loop variable so each tap handler captures its own index. A for loop
                // shares one variable across iterations, so without the copy every tap would see
                // the final count.
                int index = i;
                // Text is read only once, here. Changing an option's Text later does not update
                // its label, because nothing listens for that change.
                var label = new Label
                {
                    Text = children[i].Text,
                    FontSize = FontSize,
                    Padding = new Thickness(8, 6),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (sender, e) =>
                {
                    // Taps on a disabled control are ignored, so neither the selection changes nor
                    // the event is raised.
                    if (!IsEnabled)
                    {
                        return;
                    }
                    // Setting the property first recolors the labels before subscribers run.
                    // Tapping the label that is already selected changes nothing but still raises
                    // OnSegmentSelected.
                    SelectedSegment = index;
                    OnSegmentSelected?.Invoke(this, new SegmentSelectEventArgs { NewValue = index });
                };
                label.GestureRecognizers.Add(tap);
                // Star width splits the bar evenly, so with four options each column gets a
                // quarter of the width.
                bar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                bar.Children.Add(label, i, 0);
            }
            // Applies the current selection to the fresh labels, which are created without colors.
            UpdateColors();
        }

        /// <summary>
        /// 選択状態に合わせて色を付ける
        /// </summary>
        void UpdateColors()
        {
            // Relies on bar.Children holding only labels, in column order. Build keeps this true
            // by adding exactly one label per option, in order.
            for (int i = 0; i < bar.Children.Count; i++)
            {
                var label = (Label)bar.Children[i];
                bool selected = i == SelectedSegment;
                // For example, with SelectedSegment 1 and the control enabled, label 1 shows
                // SelectedTextColor on TintColor, and the other labels show TintColor text on a
                // transparent background. When the control is disabled, DisabledColor takes
                // TintColor's place in both.
                label.BackgroundColor = selected ? (IsEnabled ? TintColor : DisabledColor) : Color.Transparent;
                label.TextColor = selected ? SelectedTextColor : (IsEnabled ? TintColor : DisabledColor);
            }
        }
    }
}
