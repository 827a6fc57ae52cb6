/*
 * A popup page that shows an array of address items, given as its BindingContext, one at a time.
 * It has Prev and Next buttons that wrap around, a counter label, and a share action that hands
 * the current item's title and body to a platform link service. OnBindingContextChanged loads the
 * array and shows the first item. After that, the click handlers move through it by calling
 * IndexOfData, which updates Current and Counter for the XAML to display.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlreVia.Service;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapMailDialogPage : Rg.Plugins.Popup.Pages.PopupPage
    {


        public static readonly BindableProperty CurrentProperty =
            BindableProperty.Create("Current", typeof(Items.AddressItems), typeof(MapMailDialogPage), null, BindingMode.TwoWay);

        public static readonly BindableProperty CounterProperty =
            BindableProperty.Create("Counter", typeof(string), typeof(MapMailDialogPage), null, BindingMode.TwoWay);

        public static readonly BindableProperty MapViewProperty =
            BindableProperty.Create("MapView", typeof(bool), typeof(MapMailDialogPage), false, BindingMode.TwoWay);

        /// <summary>
        /// Each setter stores the bindable value and then raises OnPropertyChanged, so bindings on
        /// this page's own properties refresh.
        /// </summary>
        public Items.AddressItems Current { set { SetValue(CurrentProperty, value); OnPropertyChanged(); } get { return (Items.AddressItems)GetValue(CurrentProperty); } }
        public string Counter { set { SetValue(CounterProperty, value); OnPropertyChanged(); } get { return (string)GetValue(CounterProperty); } }
        public bool MapView { set { SetValue(MapViewProperty, value); OnPropertyChanged(); } get { return (bool)GetValue(MapViewProperty); } }

        public Items.AddressItems[] MailListItems { set; get; }

        /// <summary>
        /// Zero-based position in MailListItems of the item now shown; only IndexOfData changes it.
        /// </summary>
        private int ViewIndex { get; set; } = 0;

        public MapMailDialogPage(bool mapView = false)
        {
            InitializeComponent();

            // The width is the device width minus 60, clamped to 320–600, and the height is 1.5
            // times that, capped at 640. For example, a width of 400 gives 340 by 510, and a width
            // of 800 gives 600 by 640.
            Layout.WidthRequest = Math.Min(Math.Max(App.MyDevice.Width - 60f, 320f), 600f);
            Layout.HeightRequest = Math.Min(640, Layout.WidthRequest * 1.5);

            MapView = mapView;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any BindingContext that is not an address array becomes null, and the controls are
            // then left untouched.
            MailListItems = BindingContext as Items.AddressItems[];
            if (MailListItems != null)
            {
                Prev.IsVisible = MailListItems.Length > 1;
                Next.IsVisible = MailListItems.Length > 1;
                CounterLabel.IsVisible = MailListItems.Length > 1;

                // An empty array leaves the current notice as it was.
                if (MailListItems.Length > 0)
                    IndexOfData(0);
            }
        }

        private void IndexOfData(int index)
        {
            ViewIndex = index;
            Current = MailListItems[ViewIndex];
            // The counter text holds the total and the 1-based position.
            Counter = string.Format("{0}件中{1}件目を表示中...", MailListItems.Length, index + 1);
        }

        private void Handle_Clicked_Next(object sender, EventArgs e)
        {
            int index = ViewIndex + 1;
            // With 3 items, Next from index 2 wraps to 0.
            if (index >= MailListItems.Length) index = 0;

            IndexOfData(index);
        }

        private void Handle_Clicked_Prev(object sender, EventArgs e)
        {
            int index = ViewIndex - 1;
            // With 3 items, Prev from index 0 wraps to 2.
            if (index < 0) index = MailListItems.Length - 1;

            IndexOfData(index);
        }

        private void Handle_Clicked_Share(object sender, EventArgs e)
        {
            string strTitle = Current.Title;
            string strMessage = Current.Body;

            DependencyService.Get<IExternalLink>().SendLauncher(strTitle, strMessage);            
        }

        private void Handle_Clicked(object sender, EventArgs e)
        {
            // Returns early when App.Processing.RunPossible() is false, so the close does nothing
            // then.
            if (App.Processing.RunPossible() == false)
                return;

            // Pops without animation on the main thread, and only when some popup is on the stack.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PopPopupAsync(false);
                });
            }
        }
    }
}
