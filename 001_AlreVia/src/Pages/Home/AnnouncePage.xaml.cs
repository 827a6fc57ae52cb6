/*
 * Lists the announcements the caller passes in and opens a tapped one by its LinkType. "ex" goes
 * to the launcher, "in" to the system browser, and "pdf" to a viewer page pushed through
 * TopView.HomePage. Every tap first calls IncoPoint.Controller.PointUp("Announce", 1).
 */
using AlreVia.Items;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnouncePage : BaseContentPage
    {
        /// <summary>
        /// Supplies the home page and bar colors for the PDF page; only the two-argument
        /// constructor sets it.
        /// </summary>
        private TopView TopView;

        public AnnouncePage()
        {
            this.InitializeComponent();
        }

        public AnnouncePage(TopView topView, List<AnnounceItems> announceItems)
        {
            this.InitializeComponent();
            this.TopView = topView;
            this.Announce.ItemsSource = announceItems;
        }

        /// <summary>
        /// Returns true at once, since the items arrive through the constructor.
        /// </summary>
        protected override async Task<bool> LoadingAsync()
        {
            return true;
        }

        private void Handle_Announce_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection keeps the tapped row from staying highlighted.
            Announce.SelectedItem = null;
            AnnounceItems item = e.Item as AnnounceItems;
            IncoPoint.Controller.PointUp("Announce", 1);
            // Any other LinkType only counts the tap and opens nothing.
            switch (item.LinkType)
            {
                case "ex":
                    Launcher.OpenAsync(new Uri(item.Url));
                    break;
                case "in":
                    Browser.OpenAsync(Http.WebRequest.GetActionUrl(item.Url), BrowserLaunchMode.SystemPreferred);
                    break;
                case "pdf":
                    // The Url is a file name under "files/", so "a.pdf" is passed as the action
                    // URL for "files/a.pdf".
                    View pdfView = DependencyService.Get<Service.IPdfViewer>().Get(item.Name, Http.WebRequest.GetActionUrl($"files/{item.Url}"));
                    // If the platform viewer returns null, no page is pushed.
                    if (pdfView != null)
                    {
                        pdfView.HorizontalOptions = LayoutOptions.FillAndExpand;
                        pdfView.VerticalOptions   = LayoutOptions.FillAndExpand;
                        TopView.HomePage.NaviPagePushed(new PdfViewPage(item.Name, pdfView)
                        {
                            BarBackgroundColor  = TopView.ThemeColor
                           ,BarTextColor        = TopView.ForeColor 
                        }, App.Animation);
                    }
                    break;
            }
        }
    }
}
