/*
 * Two-option toggle control: setting SelectorIndex repaints the options, with white and black text
 * for the chosen one and transparent and gray for the other. A tap raises Clicked with the tapped
 * option's number as sender. The tap does not change SelectorIndex; a subscriber has to set it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home
{
    /// <summary>
    /// 2つの項目(Name1/Name2)の切り替え、タップした項目の番号をsenderにしてClickedを発生させる
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToggleView : ContentView
    {
        public static readonly BindableProperty Name1Property =
            BindableProperty.Create(nameof(Name1), typeof(string), typeof(ToggleView), string.Empty);

        public static readonly BindableProperty Name2Property =
            BindableProperty.Create(nameof(Name2), typeof(string), typeof(ToggleView), string.Empty);

        /// <summary>
        /// Any change, from code or a binding, repaints through UpdateSelector.
        /// </summary>
        public static readonly BindableProperty SelectorIndexProperty =
            BindableProperty.Create(nameof(SelectorIndex), typeof(int), typeof(ToggleView), 0,
                propertyChanged: (bindable, oldValue, newValue) => ((ToggleView)bindable).UpdateSelector());

        /// <summary>
        /// 項目がタップされたとき(senderは項目の番号)
        /// </summary>
        public event EventHandler Clicked;

        public ToggleView()
        {
            InitializeComponent();
            // Paints the starting state, since the default 0 raises no property change.
            UpdateSelector();
        }

        public string Name1
        {
            get { return (string)GetValue(Name1Property); }
            set { SetValue(Name1Property, value); }
        }

        public string Name2
        {
            get { return (string)GetValue(Name2Property); }
            set { SetValue(Name2Property, value); }
        }

        /// <summary>
        /// 選択中の項目の番号
        /// </summary>
        public int SelectorIndex
        {
            get { return (int)GetValue(SelectorIndexProperty); }
            set { SetValue(SelectorIndexProperty, value); }
        }

        void UpdateSelector()
        {
            // Named items exist only after InitializeComponent, so a change that arrives earlier
            // is skipped.
            if (Item1 == null)
            {
                return;
            }
            // An index other than 0 or 1 leaves both options looking unselected.
            Item1.BackgroundColor = SelectorIndex == 0 ? Color.White : Color.Transparent;
            Item2.BackgroundColor = SelectorIndex == 1 ? Color.White : Color.Transparent;
            Item1.TextColor = SelectorIndex == 0 ? Color.Black : Color.Gray;
            Item2.TextColor = SelectorIndex == 1 ? Color.Black : Color.Gray;
        }

        void Handle_Clicked(object sender, EventArgs e)
        {
            // The option's ClassId holds its number; a missing or non-numeric ClassId yields 0.
            int.TryParse((sender as View).ClassId, out int index);
            Clicked?.Invoke(index, e);
        }
    }
}
