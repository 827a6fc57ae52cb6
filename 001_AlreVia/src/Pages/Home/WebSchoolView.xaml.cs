/*
 * Shows a web site in a WebView whose root address comes from the binding context's string form.
 * Refresh and the reload button both send the WebView back to that root. When a load finishes, the
 * loading and error overlays are removed, and a failed load shows the reload button. Every
 * navigation is intercepted: PDF links and links outside the root host open outside the app. Any
 * other URL that differs from the root opens as a newly pushed page with "&app" appended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home
{
    /// <summary>
    /// Web教室
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebSchoolView : Home.AbstructHomeView
    {
        private Uri RootUri { get; set; } // RootURL

        /// <summary>
        /// WebサイトのURL
        /// </summary>
        private string Url
        {
            // The getter returns the absolute form, which is compared against navigation targets
            // in Handle_Navigating.
            get => RootUri.AbsoluteUri;
            set { RootUri = new Uri(value); }
        }

        public WebSchoolView() => InitializeComponent();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The binding context must be non-null, and its string must parse as an absolute URI,
            // or this line throws.
            this.RootUri = new Uri(this.BindingContext.ToString());
        }


        public override Task<bool> Refresh()
        {
            // Assigning the source starts the load. Completion is handled in Web_Navigated.
            this.Web.Source = this.RootUri; // ロード完了したらHTML更新
            return null;
        }

        // ページロード完了した時

        private void Web_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Result == WebNavigationResult.Failure)
            {
                // エラー画面
                ReloadButton.IsVisible = true;
            }
            // Both overlays are removed whether the load succeeded or failed.
            Children.Remove(LoadingError);
            Children.Remove(Loading);
        }

        // ページロード中

        private void Handle_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Pdfならブラウザで開く
            if(Path.GetExtension(Source2Url(e.Source)).Contains(".pdf"))
            {
                // Cancelling keeps the WebView on its current page while the PDF opens in the
                // browser.
                e.Cancel = true;
                App.OpenBrowser(new Uri(Source2Url(e.Source)));
            }
            // 別サイトならブラウザで開く
            else if (Source2Url(e.Source).Contains(RootUri.Host) == false)
            {
                e.Cancel = true;
                // The host check is a plain substring test on the full URL text.
                Launcher.OpenAsync(new Uri(Source2Url(e.Source)));

            }
            // 内部リンク
            else if (Source2Url(e.Source).Equals(Url) == false)
            {
                // The root page itself is the only URL allowed to load in place. Other same-host
                // links stay out of this view.
                e.Cancel = true;
                // 次のページに飛ばす (&appを渡す)
                WebPage nextPage = new WebPage("あおば署Web教室", Source2Url(e.Source) + "&app")
                {
                    BarBackgroundColor = ThemeColor,
                    BarTextColor = ForeColor,
                };
                this.HomePage.NaviPagePushed(nextPage, App.Animation);
            }
        }

        // WebViewSourceが実際どのURLを指しているか取得する

        private string Source2Url(WebViewSource source)
        {
            // UrlWebViewSource以外なら空文字
            return (source is UrlWebViewSource)
                ? (source as UrlWebViewSource).Url
                : "";
        }

        /// <summary>
        /// 「もう一度読み込む」
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Handle_Clicked(object sender, EventArgs e)
        {
            // The view always reloads the root address, not the page that failed.
            this.Web.Source = this.RootUri; // HTML更新
        }
    }
}
