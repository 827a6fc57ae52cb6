/*
 * Home-screen tab that shows the page whose address is the string form of its BindingContext.
 * Refresh and the reload button set the source to that root address with the Navigating handler
 * detached. After a successful load, Web_Navigated reattaches the handler and shows the reload
 * button, and it removes the loading and error overlays whatever the result. Taps on links to the
 * listed hosts are cancelled and opened as an HtmlWebPage pushed through HomePage, styled with
 * this view's theme colours.
 */
using AlreVia.Views;
using System;
using Xamarin.Forms;

namespace AlreVia.Pages.Home
{
    public partial class HtmlWebView : AbstructHomeView
    {
        Uri RootUri { get; set; }
        string Url
        {
            get
            {
                return RootUri.AbsoluteUri;
            }
            set
            {
                RootUri = new Uri(value);
            }
        }
        string LastNavigateUrl;

        public HtmlWebView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // new Uri throws when the bound value's string is not an absolute URI, so the context
            // must carry a full address.
            RootUri = new Uri(BindingContext.ToString());
        }

        public override System.Threading.Tasks.Task<bool> Refresh()
        {
            Web.Navigating -= Web_Navigating;
            Device.BeginInvokeOnMainThread(() =>
            {
                Web.Source = RootUri;
            });
            return null;
        }

        void Web_Navigating(object sender, WebNavigatingEventArgs e)
        {
            var uri = new Uri(e.Url);
            if (!(
                uri.Host.Contains("app-portal.example")
                || uri.Host.Contains("content-cdn.example")
                || uri.Host.Contains("agency-site.example")
                ))
            {
                return;
            }
            //同ドメインの場合は内部遷移させる
            e.Cancel = true;
            LastNavigateUrl = e.Url;
            this.HomePage.NaviPagePushed(
                new HtmlWebPage(e.Url)
                { BarBackgroundColor = ThemeColor, BarTextColor = ForeColor, LightStatusBar = ForeColor == Color.Black },
                App.Animation);
        }

        void Web_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Result == WebNavigationResult.Success)
            {
                //前回成功
                ReloadButton.IsVisible = true;
                Web.Navigating -= Web_Navigating;
                Web.Navigating += Web_Navigating;
            }
            Children.Remove(LoadingError);
            Children.Remove(Loading);
        }

        void Handle_Clicked(object sender, System.EventArgs e)
        {
            //再読み込み
            Web.Navigating -= Web_Navigating;
            Web.Source = RootUri;
        }
    }
}
