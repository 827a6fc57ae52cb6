/*
 * Full-screen page that shows a URL in a web view under a loading overlay. LoadingAsync sets the
 * source on the main thread with the Navigating handler detached, so the first load is not
 * intercepted. Web_Navigated attaches the handler only after a successful load, removes the
 * overlays and copies document.title into the page title. After that, e-mail links open
 * externally, links on the listed hosts open in a newly pushed HtmlWebPage with the same bar
 * colours, and other hosts load in place.
 */
using AlreVia.Views;
using System;
using Xamarin.Forms;

namespace AlreVia.Pages.Home
{
    public partial class HtmlWebPage : BaseContentPage
    {
        string Url;
        string LastNavigateUrl;

        public HtmlWebPage(string url)
        {
            InitializeComponent();

            // Proportional bounds 0,0,1,1 with all flags set make the overlay fill the whole
            // AbsoluteLayout.
            Body.Children.Add(Loading, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            Url = url;
        }

        protected override async System.Threading.Tasks.Task<bool> LoadingAsync()
        {
            Web.Navigating -= Web_Navigating;
            Device.BeginInvokeOnMainThread(() =>
            {
                Web.Source = Url;
            });
            return true;
        }

        void Web_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if (Functions.IsValidEmail(e.Url))
            {
                //メールを開く
                e.Cancel = true;
                Device.OpenUri(new Uri(e.Url));
                return;
            }
            var uri = new Uri(e.Url);
            // Host matching uses Contains, so any host whose name includes one of these strings,
            // such as a subdomain, counts as internal.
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
            //一応リンク先に飛べるように
            Navigation.PushAsync(new HtmlWebPage(e.Url) { BarBackgroundColor = BarBackgroundColor, BarTextColor = BarTextColor });
        }

        void Web_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Result == WebNavigationResult.Success)
            {
                //前回成功
                Web.Navigating -= Web_Navigating;
                // Removing the handler first keeps it from being attached twice when several loads
                // succeed.
                Web.Navigating += Web_Navigating;
                Body.Children.Remove(LoadingError);
                Body.Children.Remove(Loading);
                System.Threading.Tasks.Task.Run(async () =>
                {
                    string script = "document.title";
                    string title = await Web.JsRequested(script);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Title = title;
                    });
                });
            }
            else
            {
                Body.Children.Add(LoadingError, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            }
        }
    }
}
