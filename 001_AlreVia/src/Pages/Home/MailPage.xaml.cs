/*
 * Shows incident mail in a two-page carousel: the first page lists items whose CityCode matches
 * one of the stored areas, and the second lists every item, both with the newest Registration
 * first. The selector toggle and the carousel keep each other's index in step. Tapping an item
 * pushes a map page for it through TopView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlreVia.Items;
using AlreVia.Pages.Push;

namespace AlreVia.Pages.Home
{
    /// <summary>
    /// メール
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailPage : BaseContentPage
    {
        private TopView TopView;

        private List<IncidentMailItem> MailItems;

        private List<MyArea> MyArea;

        public MailPage()
        {
            InitializeComponent();
        }

        public MailPage(TopView topView, List<IncidentMailItem> incidentMailItems)
        {
            InitializeComponent();

            this.TopView = topView;
            MailItems = incidentMailItems;

            // The database object is disposed once the stored areas have been read into a list.
            using (var myAreaItems = new LocalDatabase.DBMyArea())
            {
                MyArea = myAreaItems.GetItems().ToList();
            }

            // An area matches when its Code minus Constants.TOKYO_CODE equals the item's CityCode;
            // for example, Code TOKYO_CODE + 3 matches CityCode 3.
            var myAreaItem = MailItems.Where(t => MyArea.Select(x => x.Code - Constants.TOKYO_CODE).Contains(t.CityCode)).OrderByDescending(a => a.Registration).ToList();
            var tokyoItem = MailItems.OrderByDescending(a => a.Registration).ToList();

            // IsVisible is true only for an empty list, which makes HeightRequest 60 rather than
            // 0.
            var listViewModelList = new List<ListViewModel>
            {
                new ListViewModel {Data = myAreaItem, IsVisible = myAreaItem.Count == 0},
                new ListViewModel {Data = tokyoItem, IsVisible = tokyoItem.Count == 0}
            };

            Carousel.ItemsSource = listViewModelList;
        }

        protected override async System.Threading.Tasks.Task<bool> LoadingAsync()
        {
            return true;
        }

        private void Handle_Clicke_Area(object sender, EventArgs e)
        {
            // The sender's text is read as the page index; if parsing fails, tag is 0 and the
            // first page is selected.
            int.TryParse(sender.ToString(), out var tag);
            Toggle.SelectorIndex = tag;
            Carousel.Position = tag;
        }

        private void Handle_Mail_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while App.Processing reports that running is not possible.
            if (!App.Processing.RunPossible())
            {
                return;
            }

            IncoPoint.Controller.PointUp("Mail", 1, false);

            var s = (sender as ListView);
            // Clearing the selection means no row stays selected after the tap.
            s.SelectedItem = null;

            var item = e.Item as IncidentMailItem;

            TopView.HomePage.NaviPagePushed(new PushMapPage("map", item.Name, item.Body, item.Id) { BarBackgroundColor = TopView.ThemeColor, BarTextColor = TopView.ForeColor }, App.Animation);
        }

        private void Carousel_PositionSelected(object sender, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs e)
        {
            // Swiping the carousel moves the toggle to the same index.
            Toggle.SelectorIndex = e.NewValue;
        }

        private class ListViewModel
        {
            public List<IncidentMailItem> Data { get; set; }

            public bool IsVisible { get; set; }

            public double HeightRequest => IsVisible ? 60 : 0;
        }
    }
}
