/*
 * Shows a three-page carousel built from the current user's member list. The page fetches that
 * list from the server, decrypts it and deserializes it. It then builds either an introduction
 * view or a send view as the first page, followed by history and member-setting views.
 * LoadingAsync runs the blocking fetch off the UI thread, then creates the views and swaps Content
 * on the main thread, so the views exist only after a successful load. A profile change from App
 * triggers a reload and then raises Change, and header buttons move the carousel while carousel
 * moves update the header highlight.
 */
using CarouselView.FormsPlugin.Abstractions;
using AlreVia.Config;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Service;
using AlreVia.Views;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    public partial class FenriniaPage : BaseContentPage
    {
        public ObservableCollection<MemberCall> MemberList { get; private set; }

        /// <summary>
        /// The empty delegate makes raising the event with no subscribers harmless. A successful
        /// profile-change reload raises it twice: once inside LoadingAsync and again in
        /// App_ChangeProfile.
        /// </summary>
        public event EventHandler<EventArgs> Change = delegate { };

        public FenriniaViewModel VM { get; private set; }

        FenriniaIntroductionView Introduction;

        public FenriniaSendView FenriniaSendView { get; private set; }

        public FenriniaHistoryView FenriniaHistoryView { get; private set; }

        public MemberSettingView MemberSettingView { get; private set; }

        public FenriniaPage()
        {
            InitializeComponent();
            // These static App events decide when this page reloads (profile change) and when the
            // history header badge is shown or hidden.
            App.ChangeProfile += App_ChangeProfile;
            App.DisplayFenriniaBadge += App_DisplayFenriniaBadge;
            App.RemoveFenriniaHeaderBadge += App_RemoveFenriniaHeaderBadge;
        }

        void App_RemoveFenriniaHeaderBadge(object sender, EventArgs e)
        {
            HistoryHeaderButton.BadgeVisible = false;
        }

        void App_DisplayFenriniaBadge(object sender, EventArgs e)
        {
            HistoryHeaderButton.BadgeVisible = true;
        }

        void View_SizeChanged(object sender, EventArgs e)
        {
            Functions.ViewSizeChanged(sender, e);
        }

        /// <summary>
        /// It is async void because it is an event handler. It waits for the reload, then raises
        /// Change on the main thread whether or not the load succeeded.
        /// </summary>
        async void App_ChangeProfile(object sender, EventArgs e)
        {
            await LoadingAsync();
            Device.BeginInvokeOnMainThread(() =>
            {
                Change?.Invoke(sender, e);
            });
        }

        void LoadMember()
        {
            // This GET is blocking and is passed a timeout argument of 5, which is why
            // LoadingAsync wraps LoadMember in Task.Run.
            string result = WebRequest.GetSync(WebRequest.GetUrl($"register/member?user_id={UserSettings.USER_ID}", false), 5);

            // A failed check, an empty body or the 404 marker all leave MemberList null, which
            // LoadingAsync treats as a load error. An empty list is a valid result and selects the
            // introduction layout.
            if (!WebRequest.CheckResponse(result) ||
                string.IsNullOrEmpty(result) ||
                result == WebRequest.RESPONSE_404)
            {
                MemberList = null;
                return;
            }
            // The body is decrypted before deserializing, and a parse failure also leaves
            // MemberList null.
            if (!Functions.DeserializeObject<ObservableCollection<MemberCall>>(Security.Decrypt(result), out ObservableCollection<MemberCall> m))
            {
                MemberList = null;
                return;
            }

            MemberList = m;
        }

        protected async override Task<bool> LoadingAsync()
        {
            await Task.Run(() => LoadMember());
            // On failure the error content is shown and LastLoadingTime is left unchanged.
            if (MemberList == null)
            {
                Content = LoadingError;
                return false;
            }

            // This work is queued to the main thread, so the method can return true before the
            // views and Content are actually set.
            Device.BeginInvokeOnMainThread(() =>
            {
                FenriniaHistoryView = new FenriniaHistoryView(this);
                MemberSettingView = new MemberSettingView(this);
                // With no members the first tab is the introduction instead of the send view, so
                // FenriniaSendView stays null and the carousel still has three pages.
                if (MemberList.Count == 0)
                {
                    Introduction = new FenriniaIntroductionView();
                    VM = new FenriniaViewModel(new ObservableCollection<View>
                    {
                        Introduction,
                        FenriniaHistoryView,
                        MemberSettingView
                    });
                    BindingContext = VM;
                }
                else
                {
                    FenriniaSendView = new FenriniaSendView(MemberList);
                    VM = new FenriniaViewModel(new ObservableCollection<View>
                    {
                        FenriniaSendView,
                        FenriniaHistoryView,
                        MemberSettingView
                    });
                    BindingContext = VM;
                }

                Change?.Invoke(null, null);
                Content = ContentBody;
            });

            // Enter compares against this time to decide whether the data is stale.
            LastLoadingTime = DateTime.Now;

            return true;
        }

        public override void Enter()
        {
            // The threshold is in minutes. For example, entering 90 seconds after the last load
            // gives 1.5 > 1, which reloads through the profile-change path.
            int ss = 1;
            if (IsLoading)
            {
                if (DateTime.Now.Subtract(LastLoadingTime).TotalMinutes > ss)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        App_ChangeProfile(null, null);
                    });
                }
            }
            DependencyService.Get<IStatusBar>().SetColorTheme(Color.SkyBlue, true);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Each header button's ClassId holds its carousel index, and a non-numeric ClassId is
            // ignored.
            if (int.TryParse((sender as FenriniaTopHeaderButton).ClassId, out int index))
            {
                Carousel.Position = index;
            }
        }

        private void Carousel_PositionSelected(object sender, PositionSelectedEventArgs e)
        {
            // Header children are assumed to all be FenriniaTopHeaderButton, in carousel order.
            for (var i = 0; i < Header.Children.Count; i++)
            {
                (Header.Children[i] as FenriniaTopHeaderButton).IsSelect = i == e.NewValue;
            }

            // Index 1 is the history page in both layouts, so history is refreshed each time that
            // page is selected.
            if (e.NewValue == 1)
            {
                FenriniaHistoryView.RefreshHisyory();
            }
        }

        private void Help_Clicked(object sender, EventArgs e)
        {
            // The tm parameter is the current Unix time, which makes each request URL different.
            string url = WebRequest.GetUrl($"html/coco/coco_help.html?tm={Functions.GetNowUnixTime()}", false);
            NavigationPage notice = new NavigationPage(new PatrolHelpWebviewPage("ココ通知の使い方", url))
            {
                BarBackgroundColor = Constants.PatrolColor,
                BarTextColor = Constants.PatrolTextColor
            };
            // The help page is pushed modally without animation, and the returned task is not
            // awaited.
            Navigation.PushModalAsync(notice, false);
        }
    }
}
