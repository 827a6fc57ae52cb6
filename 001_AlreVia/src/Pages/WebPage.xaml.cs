/*
 * Shows one web page in a WebView, with a loading panel and an error panel stacked over it in an
 * AbsoluteLayout. LoadingAsync hides the WebView, shows the loading panel and sets the source.
 * FinishNavigated then removes the loading panel and shows either the page or the error panel.
 * Navigation to outside hosts, PDFs and mail addresses is handed to the device, and audio or video
 * opens in a modal MoviePage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreVia.Http;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class WebPage : BaseContentPage
	{
        // 外部のURLは開かない、開くとしても一度外のアプリケーションへ飛んでやる
        private string Host { get; set; }
        private string Url { get; set; }

        /// <summary>
        /// Lets Handle_SizeChanged tell its first call from its second.
        /// </summary>
        private bool IsFirstChanged;

        // 開く系のリンクは一つ一つ外側のものを使おう
		public WebPage()
		{
			InitializeComponent();
		}

        public WebPage(string title, string url)
        {
            InitializeComponent();

            // Proportional flags with bounds (1,1,1,1) make each panel fill the whole layout over
            // the WebView.
            AbsoluteLayout.SetLayoutFlags(Loading, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(Loading, new Rectangle(1, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(LoadingError, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(LoadingError, new Rectangle(1, 1, 1, 1));

            Title = title;
            Url = url;
            Host = new Uri(url).Host;
            Web.Navigated += FinishNavigated;
            
            // webview側で中身がなんとなくわかるので、後書きを
            Web.SizeChanged += Handle_SizeChanged;
        }

        /// <summary>
        /// Pins the WebView's height to its current height and aligns it to the top. The first call
        /// only sets the flag, and the second call unsubscribes, so the height is fixed twice and
        /// then left alone.
        /// </summary>
        void Handle_SizeChanged(object sender, EventArgs e)
        {
            var WebControl = sender as View;
            WebControl.HeightRequest = WebControl.Height;
            WebControl.VerticalOptions = LayoutOptions.Start;

            if (IsFirstChanged)
            {
                WebControl.SizeChanged -= Handle_SizeChanged;
            } else {
                IsFirstChanged = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Unsubscribes the handler added in the constructor, so a finished navigation no
            // longer touches this page's layout.
            Web.Navigated -= FinishNavigated;
        }

        protected async override Task<bool> LoadingAsync()
        {
            // Makes the method truly asynchronous; the true result is returned before the page has
            // loaded, and FinishNavigated handles the outcome.
            await Task.Delay(0);
            Device.BeginInvokeOnMainThread(() =>
            {
                Web.IsVisible = false;
                Body.Children.Remove(LoadingError);
                Body.Children.Add(Loading);
                Web.Source = Url;
            });

            return true;
        }

        private void Handle_Navigating(object sender, WebNavigatingEventArgs e)
        {
            var extension = System.IO.Path.GetExtension(e.Url);

            // Any URL outside the two known sites, or with a .pdf extension, is cancelled here and
            // opened by the device instead.
            if (!(e.Url.Contains(WebRequest.ACTION_URL) || e.Url.Contains(WebRequest.ALREVIA_URL)) || extension.Contains(".pdf"))
            {
                e.Cancel = true;
                Device.OpenUri(new Uri(e.Url));
            }
            else if (extension.Contains(".mp3") || extension.Contains(".mp4"))
            {
                var moviePage = new MoviePage(e.Url) { Title = this.Title };
                var color = Color.Orange;
                
                // The modal's bar uses the current navigation page's colour, or orange when the
                // current page is not a NavigationPage.
                if (App.GetCurrentPage() is NavigationPage navigationPage)
                {
                    color = navigationPage.BarBackgroundColor;
                }
                
                base.Navigation.PushModalAsync(new DialogNavigationPage(moviePage, color), false);
                e.Cancel = true;
            } else if (Functions.IsValidEmail(e.Url)) {
                e.Cancel = true;
                Device.OpenUri(new Uri(e.Url));
            }
        }

        void FinishNavigated(object sender, WebNavigatedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Body.Children.Remove(Loading);

                // On failure the loading panel is already gone, so the WebView stays hidden and
                // only the error panel shows.
                if (e.Result == WebNavigationResult.Success)
                {
                    Web.IsVisible = true;
                    return;
                }
                Body.Children.Add(LoadingError);
            });
        }
    }
}
