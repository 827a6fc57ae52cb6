/*
 * Abstract base for home-screen panels laid out as an absolute layout. Subclasses override Refresh
 * and Cancel, which here only return true. When the panel gets a parent, a loading overlay is
 * added over its full area. The error view's Retry event calls Refresh, but only if
 * App.Processing.RunPossible allows it. Click handlers take their phone number, tweet data or page
 * id from the tapped sender.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using AlreVia.Items;
using AlreVia.Views;
using AlreVia.Service;
using AlreVia.Localization;

namespace AlreVia.Pages.Home
{
    public abstract class AbstructHomeView : AbsoluteLayout
    {
        public Color ThemeColor { get; set; }

        public Color ForeColor { get; set; }

        public string TargetParam { get; set; }

        public HomePage HomePage { get; set; }

        /// <summary>
        /// Starts at DateTime.MinValue until a subclass sets it.
        /// </summary>
        public DateTime LastUpdate { get; set; } = DateTime.MinValue;

        public int LoadingTimeSpan { get; protected set; } = 3;

        protected LoadingView Loading = new LoadingView();

        protected LoadingErrorView LoadingError = new LoadingErrorView();

        public AbstructHomeView()
        {
            // Wiring the event in the base constructor gives every subclass retry-to-Refresh
            // without further code.
            LoadingError.Retry += LoadingError_Retry;
        }

        private async void LoadingError_Retry(object sender, EventArgs e)
        {
            if (! App.Processing.RunPossible())
            {
                return;
            }

            await Refresh();
        }

        public virtual async Task<bool> Refresh()
        {
            return true;
        }

        public virtual async Task<bool> Cancel()
        {
            return true;
        }

        protected async void Handle_Click_Telephone(object sender, EventArgs e)
        {
            // The number to dial is the tapped view's BindingContext, so a context that is not a
            // string, or is empty, stops here.
            var root = (sender as View).BindingContext as string;
            if (string.IsNullOrEmpty(root))
            {
                return;
            }

            // When Dial returns false, the user sees a localized alert instead.
            if (!DependencyService.Get<IDialer>().Dial(root))
            {
                await Application.Current.MainPage.DisplayAlert(
                    Translate.Value("AppName"),
                    Translate.Value("AlertTelCall"),
                    Translate.Value("OK")
                    );
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // With AbsoluteLayoutFlags.All, the rectangle (0, 0, 1, 1) is proportional, so the
            // overlay fills the whole layout.
            Children.Add(Loading,
                         new Rectangle(0, 0, 1, 1),
                         AbsoluteLayoutFlags.All
                         );
        }

        protected void Handle_Tweet_Clicked(object sender, EventArgs e)
        {
            if (! App.Processing.RunPossible())
            {
                return;
            }

            // If the sender's data can't be turned into a TweetsCellItem, no browser is opened.
            if (!Functions.DeserializeItems<TweetsCellItem>(sender, out var item))
            {
                return;
            }

            Browser.OpenAsync(new Uri(item.LinkUrl), BrowserLaunchMode.SystemPreferred);
        }

        protected void Handle_TweetMore_Clicked(object sender, EventArgs e)
        {
            if (! App.Processing.RunPossible())
            {
                return;
            }

            var root = sender as View;
            // The tapped view's ClassId is passed to TwitterPage.
            HomePage.NaviPagePushed(new TwitterPage(root.ClassId)
            {
                BarBackgroundColor = Color.FromHex("#1DA1F2"),
                BarTextColor = Color.White
            }, App.Animation);
        }
    }
}
