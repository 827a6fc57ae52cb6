using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Localization;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlreVia.Pages.Home
{
    public partial class WomenAndChildrenPage : BaseContentPage
    {
        public WomenAndChildrenPage() => InitializeComponent();
        /// <summary>
        /// Nothing is fetched before the page shows, so loading reports success at once.
        /// </summary>
        protected override async Task<bool> LoadingAsync() => true;

        private void Handle_WomenAndChildrenCell_Clicked(object sender, EventArgs e)
        {
            // Navigation happens only when the clicked cell's data turns into a
            // WomenAndChildrenItem.Body; otherwise the click is ignored.
            if (Functions.DeserializeItems(sender, out WomenAndChildrenItem.Body item))
            {
                // The web page takes this page's bar colours so both look alike; PushAsync is not
                // awaited, so the handler returns before navigation finishes.
                Navigation.PushAsync(new WebPage(item.Title, WebRequest.GetUrl(item.Url, false)){BarBackgroundColor = BarBackgroundColor, BarTextColor = BarTextColor}
                    , App.Animation);
            }
        }
    }
}
