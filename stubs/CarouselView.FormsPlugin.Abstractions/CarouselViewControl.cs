// Stand-in for CarouselView.FormsPlugin's CarouselViewControl: shows the item at Position (the item
// itself when it is a view, else ItemTemplate's content bound to it) and raises PositionSelected.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    /// <summary>
    /// Shows only the item at Position as Content: the item itself when it is a View, else
    /// ItemTemplate's content bound to it, and nothing when Position is out of range or no template
    /// is set. A new Position raises PositionSelected at once, and a new ItemsSource raises it on
    /// the main thread's next turn.
    /// </summary>
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical
    }

    public class PositionSelectedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), null, propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition());

        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, propertyChanged: OnPositionChanged);

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public CarouselViewOrientation Orientation { get; set; }

        /// <summary>Whether the native pages may be set (the page turns it on while it is shown).</summary>
        public bool CanSetNativeView { get; set; }

        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        int Count => ItemsSource?.Cast<object>().Count() ?? 0;

        /// <summary>
        /// New items are shown at the current position, and the pager reports that position selected
        /// from the main loop, once the page is shown.
        /// </summary>
        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var carousel = (CarouselViewControl)bindable;
            carousel.ShowPosition();
            Device.BeginInvokeOnMainThread(carousel.SendPositionSelected);
        }

        static void OnPositionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var carousel = (CarouselViewControl)bindable;
            carousel.ShowPosition();
            carousel.SendPositionSelected();
        }

        void SendPositionSelected()
        {
            if (Position >= 0 && Position < Count)
            {
                PositionSelected?.Invoke(this, new PositionSelectedEventArgs { NewValue = Position });
            }
        }

        void ShowPosition()
        {
            if (Position < 0 || Position >= Count)
            {
                Content = null;
                return;
            }
            var item = ItemsSource.Cast<object>().ElementAt(Position);
            if (item is View view)
            {
                Content = view;
            }
            else if (ItemTemplate != null)
            {
                var content = (View)ItemTemplate.CreateContent();
                content.BindingContext = item;
                Content = content;
            }
            else
            {
                Content = null;
            }
        }
    }
}
