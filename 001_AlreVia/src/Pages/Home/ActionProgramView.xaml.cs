/*
 * A home-screen view that downloads an action JSON document and a notice JSON document, then fills
 * a top movie image, statistic labels and a timed image carousel from them. Its buttons open PDFs,
 * browser links, movies and list pages. Refresh stops the carousel timer and loads both documents.
 * Only when both parse does it store ActionInfo and restart the timer; otherwise it shows the
 * error view. Most handlers and the timer callback read ActionInfo, so they depend on an earlier
 * successful Refresh, and nearly every handler first checks App.Processing.RunPossible.
 */
using System;
using System.Collections.Generic;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Service;
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Threading.Tasks;
using AlreVia.IncoPoint;
using AlreVia.Localization;

namespace AlreVia.Pages.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionProgramView : AbstructHomeView
    {
        /// <summary>
        /// Holds the action data from the most recent successful Refresh; it is null until one
        /// succeeds, and the click handlers and the carousel timer read it.
        /// </summary>
        ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Calls HandleActionTimer every 5 seconds to advance the carousel; ResetImageTimer
        /// replaces this instance rather than reusing it.
        /// </summary>
        RunTimer ImageTimer { get; set; }
        public ActionProgramView()
        {
            InitializeComponent();

            ImageTimer = new RunTimer(TimeSpan.FromSeconds(5), HandleActionTimer, true);

            // Sizes the top image at a 16:10 ratio of the device width, capped at half the screen
            // height; a width of 320 gives 200, which a screen height of 360 would cap to 180.
            float ActualHeight = App.MyDevice.Width / 16 * 10;

            if (ActualHeight > (App.MyDevice.Height / 2))
            {
                ActualHeight = App.MyDevice.Height / 2;
            }

            ClickTopImage.HeightRequest = ActualHeight;

            // On pull-to-refresh, a failed Refresh raises a modal network error; the spinner is
            // cleared whether the refresh succeeded or failed.
            PullToRefreshLayout.Command = new Command(async () =>
            {
                if (!await Refresh())
                {
                    Functions.ModalErrorMessage(null,
                        Translate.Value("NetworkError"),
                        Translate.Value("LoadingNetworkError"), false);
                }
                PullToRefreshLayout.IsRefreshing = false;
            });

            // The carousel image height is 0.56875 of the width, so a width of 320 gives 182, and
            // the view adds a fixed 90 units to that.
            var CarouselImageHeight = App.MyDevice.Width * 0.56875;

            CarouselImageView.HeightRequest = CarouselImageHeight + 90;
        }

        /// <summary>
        /// Returns true only when both downloads deserialize; the caller uses false to show the
        /// network error.
        /// </summary>
        public override async Task<bool> Refresh()
        {
            // Stops the timer so it cannot move the carousel while the image list is being
            // replaced.
            ImageTimer.Stop();

            string ActionResult = await WebRequest.GetAsync(WebRequest.GetActionUrl("json/action.json"));

            string NoticeListResult = await WebRequest.GetAsync(WebRequest.GetActionUrl("json/notice.json"));

            // Both documents must deserialize; if either fails, the error branch runs and
            // ActionInfo keeps its previous value.
            if (WebRequest.DeserializeObject(ActionResult, out ActionInfo action) &&
                WebRequest.DeserializeObject(NoticeListResult, out List<ActionDetailItem> NoticeList))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Odd days of the month pick the left movie link and even days the right, so
                    // the 15th shows left and the 16th shows right; the chosen link becomes the
                    // tap target's binding context read by Handle_Play_Movie_Clicked.
                    SagiMovieLink Link = DateTime.Now.Day % 2 != 0 ? action.Top.LeftSagiMovieLink : action.Top.RightSagiMovieLink;

                    TopImage.Source = WebRequest.GetAcceselUrl(Link.Img);
                    ClickTopImage.BindingContext = Link;


                    NumberOfEvents.Text = action.Sginfo.NumberOfEvents;
                    NumberOfEventsAt.Text = action.Sginfo.NumberOfEventsAt;

                    AmountOfDamage.Text = action.Sginfo.AmountOfDamage;
                    AmountOfDamageAt.Text = action.Sginfo.AmountOfDamageAt;

                    NumberOfTitleLabel.Text = action.Sginfo.NumberOfTitle;
                    AmountOfTitleLabel.Text = action.Sginfo.AmountOfTitle;

                    CarouselImageView.ItemsSource = action.TopImages;

                });

                PullToRefreshLayout.IsRefreshing = false;
                // ActionInfo is assigned before the timer restarts, so the timer callback counts
                // against the new TopImages list.
                ActionInfo = action;
                ImageTimer.Start();


                Device.BeginInvokeOnMainThread(()=> 
                {
                    // Puts the ScrollView back in case an earlier failure swapped in the error
                    // view, then removes the loading and error placeholders.
                    PullToRefreshLayout.Content = ScrollView;
                    this.Children.Remove(LoadingError);
                    this.Children.Remove(Loading);
                });

                return true;

            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // On failure the scrollable content is swapped for the error view; a later
                    // successful refresh puts the ScrollView back.
                    this.PullToRefreshLayout.Content = LoadingError;
                    PullToRefreshLayout.IsRefreshing = false;
                });

                return false;
            }
        }


        /// <summary>
        /// Reads the SagiMovieLink from the tapped view's binding context. External links open in
        /// the browser; other links play in-app only after the user confirms a dialog that shows
        /// the movie's time.
        /// </summary>
        async void Handle_Play_Movie_Clicked(object sender, EventArgs e)
        {
            View ClickView = sender as View;
            if (ClickView != null)
            {
                object bindingContext = ClickView.BindingContext;
                if (bindingContext is SagiMovieLink movieLink)
                {
                    if (movieLink.IsOutSide)
                    {
                        App.OpenBrowser(new Uri(movieLink.Link));
                    }
                    else
                    {
                        string time=movieLink.Time;

                        if (await HomePage.DisplayAlert(Translate.Value("AppName"),
                            $"動画が再生されます({time})。\nよろしいでしょうか。", Translate.Value("YES"), Translate.Value("NO")))
                        {
                            NavigationMovie(movieLink.Link, movieLink.Title);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the member PDF in a themed page; if the PDF viewer service returns null, nothing
        /// is pushed.
        /// </summary>
        private void Handle_Efforts_Clicked(object sender, EventArgs e)
        {

            if (!App.Processing.RunPossible())
            {
                return;
            }

            // The file path is built as "files/" plus Member.FileUrl and resolved against the
            // action base URL.
            View view =DependencyService.Get<IPdfViewer>().Get("参加企業一覧",
                WebRequest.GetActionUrl($"files/{ActionInfo.Member.FileUrl}"));

            if (view != null)
            {
                view.HorizontalOptions = LayoutOptions.FillAndExpand;
                view.VerticalOptions = LayoutOptions.FillAndExpand;

                PdfViewPage page = new PdfViewPage("参加企業一覧", view)
                {
                    BarBackgroundColor = ThemeColor,
                    BarTextColor = ForeColor
                };

                HomePage.NaviPagePushed(page, App.Animation);
            }
        }


        /// <summary>
        /// With isActionUrl true (the default), url is resolved against the action base; with false
        /// it is used unchanged. The movie opens modally without animation.
        /// </summary>
        private void NavigationMovie(string url, string title,bool isActionUrl=true)
        {
            MoviePage page = new MoviePage(isActionUrl?WebRequest.GetActionUrl(url):url)
            {
                Title = title,
            };
            Navigation.PushModalAsync(new DialogNavigationPage(page,Color.Orange), false);
        }


        private void Handle_ActionNoticeList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }

            // Controller.PointUp runs before the item type is checked, so it runs for any tap that
            // passes the processing gate.
            Controller.PointUp("Action", 1, false);

            if (e.Item is ActionDetailItem item)
            {
                // Absolute URLs go to the launcher, while relative ones are resolved against the
                // action base and opened in the browser.
                if (Uri.TryCreate(item.Url, UriKind.Absolute, out Uri uri))
                {
                    Launcher.OpenAsync(uri);
                }
                else
                {
                    Browser.OpenAsync(WebRequest.GetActionUrl(item.Url), BrowserLaunchMode.SystemPreferred);
                }
            }
        }

        private void Handle_ActionLinkButton_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }

            // Senders that are not an ActionLinkButton are ignored; the button's Type selects
            // which list page opens.
            if (!(sender is ActionLinkButton button))
            {
                return;
            }
            ShowActionListPage(button.Type);
        }

        private void ShowActionListPage(ActionType actionType)
        {
            ActionListPage page = new ActionListPage(actionType)
            {
                BarBackgroundColor = ThemeColor,
                BarTextColor = ForeColor
            };

            HomePage.NaviPagePushed(page, App.Animation);
        }

        private void Handle_ActionLearning_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }

            // Passes the e-learning entries from the last loaded ActionInfo to the learning page.
            ActionLearningPage page = new ActionLearningPage(ActionInfo.Elearnings)
            {
                BarBackgroundColor = ThemeColor,
                BarTextColor = ForeColor
            };

            HomePage.NaviPagePushed(page, App.Animation);
        }

        /// <summary>
        /// Opens the same member PDF as Handle_Efforts_Clicked, but this page is pushed without the
        /// theme bar colors.
        /// </summary>
        private void Handle_List_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }


            View view = DependencyService.Get<IPdfViewer>().Get("参加企業一覧",
                WebRequest.GetActionUrl($"files/{ActionInfo.Member.FileUrl}"));

            if (view != null)
            {
                view.HorizontalOptions = LayoutOptions.FillAndExpand;
                view.VerticalOptions = LayoutOptions.FillAndExpand;

                PdfViewPage page = new PdfViewPage("参加企業一覧", view);
                HomePage.NaviPagePushed(page, App.Animation);
            }
        }

        private void Handle_Stopo_Clicked(object sender, EventArgs e)
        {

            if (!App.Processing.RunPossible())
            {
                return;
            }

            var stopoUrl
                = ActionInfo.StoppoUrl.Contains("https://")
                ? ActionInfo.StoppoUrl
                : WebRequest.GetActionUrl(ActionInfo.StoppoUrl);

            View view = DependencyService.Get<IPdfViewer>().Get("ストッポ君", stopoUrl);

            if (view != null)
            {
                view.HorizontalOptions = LayoutOptions.FillAndExpand;
                view.VerticalOptions = LayoutOptions.FillAndExpand;

                PdfViewPage page = new PdfViewPage("ストッポ君", view);
                HomePage.NaviPagePushed(page, App.Animation);
            }
        }

        /// <summary>
        /// The timer callback advances the carousel and wraps after the last image; with 3 images
        /// the positions run 0, 1, 2, 0.
        /// </summary>
        private void HandleActionTimer()
        {
            if (CarouselImageView.Position >= ActionInfo.TopImages.Count - 1)
            {
                CarouselImageView.Position = 0;
            }
            else
            {
                CarouselImageView.Position += 1;
            }
        }

        private void Handlle_CarouselImageTapped(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }

            Controller.PointUp("Action", 1, false);

            View view = sender as View;
            // ClassId carries the link for the tapped image. An http or https address goes to the
            // launcher, and any other value is treated as relative to the action base.
            if (view.ClassId.Contains("https://") || view.ClassId.Contains("http://"))
            {
                Launcher.OpenAsync(view.ClassId);
            }
            else
            {
                Browser.OpenAsync(WebRequest.GetActionUrl(view.ClassId), BrowserLaunchMode.SystemPreferred);
            }

        }

        /// <summary>
        /// Manual next uses the same wrap rule as the timer, then resets the timer so the next
        /// automatic advance comes a full 5 seconds later.
        /// </summary>
        private void Handle_Carousel_Next_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }

            if (CarouselImageView.Position >= ActionInfo.TopImages.Count - 1)
            {
                CarouselImageView.Position = 0;
            }
            else
            {
                CarouselImageView.Position += 1;
            }

            ResetImageTimer();

        }

        private void Handle_Carousel_Prev_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }

            // Going back from position 0 wraps to the last image, so with 3 images 0 becomes 2.
            if (CarouselImageView.Position == 0)
            {
                CarouselImageView.Position = ActionInfo.TopImages.Count - 1;
            }
            else
            {
                CarouselImageView.Position -= 1;
            }

            ResetImageTimer();
        }

        /// <summary>
        /// Stops the old timer before replacing it, so only one timer is left advancing the
        /// carousel.
        /// </summary>
        private void ResetImageTimer()
        {
            ImageTimer.Stop();
            ImageTimer = new RunTimer(TimeSpan.FromSeconds(5), HandleActionTimer, true);
            ImageTimer.Start();
        }
    }
}
