/*
 * Shows a popup listing map filter items under group headers, each with a toggle, sized to fit its
 * content up to 70% of the main page height. The constructor sorts the items by Id, groups them
 * and sets the list height. Cell toggles are passed on through Toggled, and Close fires each time
 * the popup disappears, including after Handle_Clicked pops it.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapFilterPage : PopupPage
    {
        public enum Order
        {
            Ascending,
            Descending,
        }

        /// <summary>
        /// Starts with a no-op handler, so it can be raised without any subscribers.
        /// </summary>
        public event EventHandler Close = (sender, args) => { };
        public EventHandler<ToggledEventArgs> Toggled;

        public AlreVia.Views.CustomListView MyListView
        {
            get { return List; }
        }

        public MapFilterPage()
        {
            InitializeComponent();
        }

        public MapFilterPage(string legendName, List<MapFilterItems> itemSource, Order order, string message = "")
        {
            InitializeComponent();
            TitleLabel.Text = legendName;
            // Counts the distinct Group values to estimate how many 44-unit headers the list will
            // show.
            int heightRate = itemSource.Select(x => x.Group).Distinct().Count();
            Message.IsVisible = !string.IsNullOrEmpty(message);
            Message.Text = message;

            if (order == Order.Ascending)
            {
                // GroupBy keeps first-appearance order, so groups follow the Id order of their
                // first item, and items with a null or empty Group go under the 表示選択 header.
                List.ItemsSource = itemSource.OrderBy(p => p.Id)
                    .GroupBy(p => string.IsNullOrEmpty(p.Group) ? "表示選択" : p.Group)
                        .Select(p => new ObservableToggleGroupCollection<string, MapFilterItems>(p)).ToList();
            }
            else
            {
                List.ItemsSource = itemSource.OrderByDescending(p => p.Id)
                    .GroupBy(p => string.IsNullOrEmpty(p.Group) ? "表示選択" : p.Group)
                        .Select(p => new ObservableToggleGroupCollection<string, MapFilterItems>(p)).ToList();
            }

            // Example: 2 groups, 5 items and a RowHeight of 40 give 2*44 + 5*40 - 1 = 287. On a
            // page 600 high the cap is 420, so the list is 287 high and does not scroll.
            var rowTotal = heightRate * 44 + itemSource.Count * List.RowHeight - 1;

            var height = Application.Current.MainPage.Height;

            if (rowTotal < height * 0.7)
            {
                List.IsScroll = false;
                List.HeightRequest = rowTotal;
            }
            else
            {
                List.IsScroll = true;
                List.HeightRequest = height * 0.7;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Raised after the base handling each time the popup disappears.
            Close?.Invoke(this, null);
        }

        void Handle_Clicked(object sender, EventArgs e)
        {
            // Does nothing when RunPossible returns false. Otherwise it pops the top popup on the
            // main thread without animation, but only if the popup stack is not empty.
            if (!App.Processing.RunPossible()) return;

            var cnt = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count;
            if (cnt > 0)
            {Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PopPopupAsync(false);
                });
            }
        }

        private void List_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            //Listを選択状態だとSwitchが反応しなくなる為、強制的に無効にする
            List.SelectedItem = null;
        }

        private void MapFilterCell_Toggled(object sender, ToggledEventArgs e)
        {
            // Passes a cell's toggle on to the page's subscriber, keeping the original sender.
            // Nothing happens if Toggled is unset.
            Toggled?.Invoke(sender, e);
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
        }
    }
}
