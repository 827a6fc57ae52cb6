/*
 * Hosts the Xamarin.Forms application object and a set of static members shared across the app.
 * The constructor loads local settings, revision and profile data first. It then fetches app.json
 * synchronously and stops at an end-of-service page if the service end date has arrived. Otherwise
 * it refreshes contents.json when the server revision differs, and shows either the welcome flow
 * or the main page. The static events act as an app-wide broadcast hub: pages subscribe, and the
 * matching On* methods raise them. Lifecycle overrides raise Start, Sleep and Resume, refresh
 * notifications, and check the server for a newer build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreVia.Config;
using AlreVia.IncoPoint;
using AlreVia.Items;
using AlreVia.Pages;
using AlreVia.Pages.Home;
using AlreVia.Pages.Share;
using AlreVia.Pages.Welcome;
using AlreVia.Service;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlreVia
{
    public partial class App : Xamarin.Forms.Application
    {
        public static AppService AppInfo { get; private set; }            // サーバーから取得する非稼働情報を格納する
        public static Profiles Profiles { get; private set; }             // ユーザのプロフィール情報を読み込んだクラス
        public static PatrolRankItem PatrolRankItem { get; set; }         // 民間用パトロールランクとして読み込む場合のパトロール情報

        public static AppLogger Logger { get; private set; } = new AppLogger();         // アプリケーションログを取るクラス

        /// <summary>
        /// True only when running on iOS.
        /// </summary>
        public static bool Animation { get { return Device.RuntimePlatform.Equals(Device.iOS); } }
        public static AbstructHomeView ActiveHomeView { get; set; }        // 稼働中HomeViewインスタンス(展開コンテンツ通信時に操作する)

        // ネイティブ機能
        public static Service.DeviceInfo MyDevice { get; private set; } = DependencyService.Get<IDeviceInfo>().Get();       // アプリケーションが稼働している端末情報
        public static IFile FileService = DependencyService.Get<IFile>();                                           // ファイル保存クラス

        public static List<City> CityInfo { get; private set; }         // 都内表示用区名リスト
        /// <summary>
        /// Replaced as a whole by LoadPoliceStationInfo, and only when that parse yields at least
        /// one station; stays null until then.
        /// </summary>
        public static List<PoliceStationItem> PoliceStationInfo { get; private set; }
        /// <summary>
        /// Maps each station id to its name, built in the same pass as PoliceStationInfo, so both
        /// lists always describe the same rows.
        /// </summary>
        public static Dictionary<double, string> PoliceStationCodeName { get; private set; }

        public static bool IsPushRunning { get; private set; } = false;            // プッシュ通知起動中を取得
        public static NavigateProcessing Processing { get; private set; } = new NavigateProcessing();
        public static bool IsIncoOld = false;                                       // 他で記録されたインコポイントを受憩した場合
        /// <summary>
        /// Reassigned by LoadingAsync with only the entries whose date range includes today.
        /// </summary>
        public static List<AreaNotification> GeofenceList { get; set;} = new List<AreaNotification>();
        public static Http.RequestQueue Requests { get; } = new Http.RequestQueue();             // 送信待ちのパトロール記録

        // RemoteNotification {{ 分類ごとのイベントハンドラ }}
        #region IncoPointChange event
        public static event EventHandler<EventArgs> Start = delegate { };              // 起動時(コードランチOnStart)
        /// <summary>
        /// Like every event declared here, starts with an empty delegate, so the invocation list is
        /// never null even with no subscribers.
        /// </summary>
        public static event EventHandler<EventArgs> Sleep = delegate { };              // 休眠時(メモリ開放)
        public static event EventHandler<EventArgs> Resume = delegate { };             // スリープから復帰した時（メモリロード読み込み）
        public static event EventHandler<EventArgs> RankUp = delegate { };             // インコポイント増加(Accessマーク、ウサギ)
        public static event EventHandler<EventArgs> ChangeMyArea = delegate { };       // 地区を変更した(Accessマーク、ウサギ)
        public static event EventHandler<EventArgs> ChangeMyLocation = delegate { };   // 居場所を変更した(タウン、コンパス表示)
        public static event EventHandler<EventArgs> ChangeContents = delegate { };     // 展開コンテンツが変更した(タウン、コンパス表示)
        public static event EventHandler<EventArgs> ChangeTab = delegate { };          // タブレイアウトが変更した
        public static event EventHandler<EventArgs> ChangeRank = delegate { };         // インコランクが変更した
        public static event EventHandler<EventArgs> ChangeProfile = delegate { };      // G1グループの情報を変更した
        public static event EventHandler<EventArgs> ChangeSendPush = delegate { };     // プッシュ通知の受取を変更した
        public static event EventHandler<EventArgs> DisplayFenriniaBadge = delegate { };       // イマココヘッダーボタンが必要
        /// <summary>
        /// Private, so handlers arrive only through AddEventDisplayFenriniaBadgeAfterTopview, which
        /// records them in EventList so they can all be detached at once.
        /// </summary>
        private static event EventHandler<EventArgs> DisplayFenriniaBadgeAfterTopview = delegate { };       // イマココヘッダーボタンが必要
        /// <summary>
        /// Records each handler added through AddEventDisplayFenriniaBadgeAfterTopview, so
        /// RemoveEventDisplayFenriniaBadgeAfterTopview can detach all of them later.
        /// </summary>
        private static List<EventHandler<EventArgs>> EventList = new List<EventHandler<EventArgs>>();
        public static event EventHandler<EventArgs> RemoveFenriniaBadge = delegate { };       // イマココヘッダーボタンを削除
        public static event EventHandler<EventArgs> RemoveFenriniaHeaderBadge = delegate { };       // ヘッダーの★マークを削除(スタートアップから実行させるため別で定義)
        public static event EventHandler<EventArgs> ChangePatrolHistory = delegate { };       // パトロール件数が変わった
        public static event EventHandler<EventArgs> ScrollTopview = delegate { };       // 地図トップ画面をスクロールする
        #endregion

        public static Page GetCurrentPage()
        {   
            // With a navigation stack of 3 pages the last index is 2, so the top page is returned.
            // If the stack is empty and the root is a TabbedPage, the selected tab is used
            // instead; any other case returns null.
            if (Current.MainPage.Navigation.NavigationStack.Count > 0)      // タブレイアウトのページはNavigationStackを所有していない
            {
                var count = Current.MainPage.Navigation.NavigationStack.Count - 1;
                return Current.MainPage.Navigation.NavigationStack[count];
            }

            if (Current.MainPage is TabbedPage tp)
            {
                return tp.CurrentPage;
            }
            return null;
        }

        public static void OpenBrowser(Uri uri)
        {
            // The task is not awaited, so only exceptions thrown while starting the call reach the
            // empty catch.
            try { Browser.OpenAsync(uri); }
            catch (Exception) { }
        }

        public void EnterBackground()
        {
            // Lets platform code trigger the same Sleep/Resume handling that the Forms lifecycle
            // uses.
            OnSleep();
        }

        public void EnterForeground()
        {
            OnResume();
        }

        public App()
        {
            // Order matters here: settings must load before USER_ID is tested below, and Revision
            // must load before CONTENTS is compared with the server value.
            InitializeComponent();

            // ユーザ設定をロードする
            UserSettings.Load();

            // リビジョン情報をロードする
            Revision.Load();

            // プロフィール設定を取得する（コンストラクタ内で取得する）
            Profiles = new Profiles();

            // インコ情報取得
            Controller.Load();

            // サーバーから非稼働情報取得する
            if (Functions.DeserializeObject<AppService>(Http.WebRequest.GetSync(Http.WebRequest.GetUrl("json/app.json", false), 5), out AppService resultValue))
            {
                AppInfo = resultValue;

                // Compares dates only, so the end page appears from the end date itself onward.
                // The early return skips ChangeNormalMode and the welcome flow entirely. If
                // app.json cannot be fetched or parsed, AppInfo stays null and startup continues
                // normally.
                if (resultValue.EndOfServiceDate.Date <= DateTime.Now.Date)
                {
                    MainPage = new EndOfServicePage();
                    return;
                }

                #region contents.jsonの更新をサーバーリビジョンで確認（マスタの確認）
                if (AppInfo.ResourceVersion.Contents != Revision.CONTENTS)
                {
                    string result = Http.WebRequest.GetSync(Http.WebRequest.GetUrl("json/contents.json", false), 5);

                    // The file is saved and the stored revision advanced only when the download
                    // parses. A failed download leaves the revision unchanged, so the next launch
                    // tries again.
                    if (Functions.DeserializeObject<List<PageContentsItem>>(result, out List<PageContentsItem> contents))
                    {
                        // サーバーのリビジョンとかみ合ったらコンテンツサービスを更新
                        FileService.SaveData("json", "contents.json", result);

                        Revision.UpdateContents(resultValue.ResourceVersion.Contents);
                    }
                }
                #endregion
            }

            // 初回起動時はライセンス承認を促す
            if (string.IsNullOrEmpty(UserSettings.USER_ID))
            {
                MainPage = new NavigationPage(new WelcomePage1())
                {
                    BarBackgroundColor = Color.White,
                    BarTextColor = Color.Black,
                };
                UserSettings.ChangeIsArrowedAreaNotification(true);     // 初回起動時は情報取得を強制的にオンにする
            }
            else
            {
                ChangeNormalMode();
            }
        }

        /// <summary>
        /// Returns true without doing anything when a push launch is still inside its 5-second
        /// window or there is no user id, unless isForce is set. Returns false only when area
        /// notifications are off or the list fails to parse. In those cases the geofence is started
        /// with an empty list.
        /// </summary>
        public static async Task<bool> LoadingAsync(bool isForce = false)
        {
            // プッシュ通知で起動して、情報が必要な場合は取得する（起動複数対策）
            if (!isForce)
                if (IsPushRunning || string.IsNullOrEmpty(UserSettings.USER_ID))
                    return true;

            // Still needed when isForce is true, because the block above is skipped in that case.
            if (string.IsNullOrEmpty(UserSettings.USER_ID))
                return true;

            if (UserSettings.IS_ARROWED_AREA_NOTIFICATION)
            {
                // エリア通知を行うかどうかを確認する
                if (Functions.DeserializeObject<List<AreaNotification>>(await Http.WebRequest.GetAsync(Http.WebRequest.GetUrl("json/area_notification.json", false)), out List<AreaNotification> list))
                {
                    // Both ends are inclusive: an entry running from yesterday through today is
                    // kept, while one that ended yesterday is dropped.
                    GeofenceList = list.Where(x => (x.StartDate <= DateTime.Now.Date) && (x.EndDate >= DateTime.Now.Date)).ToList();
                    DependencyService.Get<IGeofence>().StartGeofence(GeofenceList);
                    return true;
                }

            }

            DependencyService.Get<IGeofence>().StartGeofence(new List<AreaNotification>());
            return false;
        }

        public static void SetBootOptions(bool isPushRunning = false)
        {
            // While this flag is true, non-forced LoadingAsync calls return early, which keeps a
            // push launch from triggering a second load.
            IsPushRunning = isPushRunning;

            // プッシュ
            Device.StartTimer(TimeSpan.FromSeconds(5), () => { IsPushRunning = false; return false; });     // 5秒後にIsPushRunningをリセットする
        }

        public static void ChangeUpdatePage()
        {
            Current.MainPage = new NavigationPage(new WelcomePage2())
            {
                BarBackgroundColor = Constants.ThemeColor,
                BarTextColor = Constants.ThemeTitleColor,
            };
        }

        public static void ChangeNormalMode()
        {
            // Passes the current flag back in, which restarts the 5-second reset timer without
            // changing the flag's value.
            SetBootOptions(IsPushRunning);

            // Runs in the background and is not awaited, so the main page is shown at once.
            // CityInfo stays unset until this task completes.
            Task.Run(async () => 
            {
                await LoadingAsync();

                // 都内表示用区名リストを取得
                CityInfo = Functions.GetTokyoCities();
            });

            Current.MainPage = new MainPage();
        }

        public static async Task<bool> LoadPoliceStationInfo()
        {
            //警察署リスト取得
            var replay = await Http.WebRequest.GetAsync(Http.WebRequest.GetAcceselUrl("map/ps/ja.tsv", false));

            // Lines are split on Environment.NewLine, and any leftover CR or LF is stripped from
            // each line. This handles files whose line endings differ from the platform's.
            var policeStationData = replay.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            var ret = new List<PoliceStationItem>();
            var policeCodeName = new Dictionary<double, string>();
            int psCode;
            foreach (var line in policeStationData)
            {
                var lineSplit = line.Replace("\r", "").Replace("\n", "").Split(new char[] { '\t' });
                // Rows whose first column is not an integer, such as a header row, are skipped.
                // Column 1 is never read, and columns 6 and 7 hold longitude and latitude in that
                // order.
                if (int.TryParse(lineSplit[0], out psCode))
                {
                    var ps = new PoliceStationItem
                    {
                        Id = double.Parse(lineSplit[0].Trim(new char[] { '"' })),
                        Name = lineSplit[2].Trim(new char[] { '"' }),
                        Address = lineSplit[3].Trim(new char[] { '"' }),
                        Tel = lineSplit[4].Trim(new char[] { '"' }),
                        PoliceType = int.Parse(lineSplit[5].Trim(new char[] { '"' })),
                        Longitude = double.Parse(lineSplit[6].Trim(new char[] { '"' })),
                        Latitude = double.Parse(lineSplit[7].Trim(new char[] { '"' }))
                    };
                    ret.Add(ps);
                    // A repeated station id makes Dictionary.Add throw, so ids in the file must be
                    // unique.
                    policeCodeName.Add(ps.Id, ps.Name);
                }
            }

            // 何か値があれば
            if (ret.Count < 1) 
                return false;

            // Assigned only after the whole file has parsed, so callers never see a partly filled
            // list.
            PoliceStationInfo = ret;
            PoliceStationCodeName = policeCodeName;
            return true;
        }

        protected override void OnStart()
        {
            // Raised before the notification refresh and version check below.
            Start?.Invoke(null, null);

            // プッシュ通知
            Functions.RefreshNotifications(true);
            DependencyService.Get<IBadge>().RemoveBadge();

            // 新バージョンを確認
            _ = CheckNewVersion();
        }

        protected override void OnSleep()
        {
            Sleep?.Invoke(null, null);
        }

        protected override void OnResume()
        {
            Resume?.Invoke(null, null);
            Functions.RefreshNotifications(true);
            DependencyService.Get<IBadge>().RemoveBadge();
            // Records the resume time as a 14-digit yyyyMMddHHmmss string.
            Revision.UpdateAppUdateTime(DateTime.Now.ToString("yyyyMMddHHmmss"));

            // 新バージョンを確認
            _ = Task.Run(async () => { await CheckNewVersion(); });
        }

        public static void OnRankUp(IncoStatus status)
        {
            // The IncoStatus is passed as the sender, so handlers read it by casting sender.
            RankUp?.Invoke(status, null);
        }

        public static void OnChangeMyArea()
        {
            ChangeMyArea?.Invoke(null, null);
        }

        public static void OnChangeMyLocation()
        {
            ChangeMyLocation?.Invoke(null, null);
        }

        public static void OnChangeContents()
        {
            ChangeContents?.Invoke(null, null);
        }

        public static void OnChangeTab(int tabIndex)
        {
            // The tab index is boxed into the sender argument; handlers must cast sender to int.
            ChangeTab?.Invoke(tabIndex, null);
        }

        public static void OnChangeRank()
        {
            ChangeRank?.Invoke(null, null);
        }

        public static void OnChangeProfile()
        {
            ChangeProfile?.Invoke(null, null);
        }

        public static void OnChangeSendPush()
        {
            ChangeSendPush?.Invoke(null, null);
        }

        public static void OnDisplayFenriniaBadge()
        {
            DisplayFenriniaBadge?.Invoke(null, null);
        }

        public static void OnDisplayFenriniaBadgeAfterTopview()
        {
            DisplayFenriniaBadgeAfterTopview?.Invoke(null, null);
        }

        public static void AddEventDisplayFenriniaBadgeAfterTopview(EventHandler<EventArgs> e)
        {
            DisplayFenriniaBadgeAfterTopview += e;
            // A handler added twice is recorded twice and will be removed twice.
            EventList.Add(e);
        }

        public static void RemoveEventDisplayFenriniaBadgeAfterTopview()
        {
            // Detaches every recorded handler and then empties the list, so later raises reach
            // only the empty delegate.
            if (EventList == null) return;

            foreach (var item in EventList)
            {
                DisplayFenriniaBadgeAfterTopview -= item;
            }
            EventList?.Clear();
        }

        public static void OnRemoveFenriniaBadge()
        {
            RemoveFenriniaBadge?.Invoke(null, null);
        }

        public static void OnRemoveFenriniaHeaderBadge()
        {
            RemoveFenriniaHeaderBadge?.Invoke(null, null);
        }

        public static void OnChangePatrolHistory()
        {
            ChangePatrolHistory?.Invoke(null, null);
        }

        public static void OnScrollTopview()
        {
            ScrollTopview?.Invoke(null, null);
        }

        public static void ReceivedJoin(string key)
        {
            // Shown as a modal over the current root without animation, carrying the received key
            // to the member-add page.
            Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new MemberAddPage(key))
            {
                BarBackgroundColor = Color.SkyBlue,
                BarTextColor = Color.White,
            }, false);
        }

        private static async Task CheckNewVersion(bool isRefresh = true)
        {
            // Both callers use the default isRefresh of true, so app.json is fetched again each
            // time. A failed fetch keeps the previous AppInfo.
            if (isRefresh || AppInfo == null)
            {
                // サーバーから非稼働情報取得する
                if (Functions.DeserializeObject<AppService>(await Http.WebRequest.GetAsync(Http.WebRequest.GetUrl("json/app.json", false)), out AppService resultValue))
                {
                    AppInfo = resultValue;
                }
            }

            // Picks the server entry for the running platform and returns silently if it is
            // missing.
            var newVersion = (Device.RuntimePlatform.Equals(Device.iOS)) ? AppInfo?.iOS : AppInfo?.Android;
            if (newVersion == null)
                return;

            // Builds are compared as integers: a local "9" against a server "10" prompts, where a
            // string comparison would not. A non-numeric build on either side skips the check.
            if (!int.TryParse(MyDevice.AppBuild, out var myBuildNumber))
                return;

            if (!int.TryParse(newVersion.TargetVersion, out var newBuildNumber))
                return;

            if (newBuildNumber > myBuildNumber)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The dialog result arrives in a continuation outside the UI thread, so
                    // opening the update URL is posted back to the main thread. The result is true
                    // only when the update button is chosen.
                    Current.MainPage.DisplayAlert("確認", "AlreViaを最新バージョンに更新しますか？", "更新する", "キャンセル").ContinueWith((arg) =>
                    {
                        if (arg.Result)
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                Launcher.OpenAsync(newVersion.UpdateUrl);
                            });
                        }
                    });
                });
            }
        }

    }
}
