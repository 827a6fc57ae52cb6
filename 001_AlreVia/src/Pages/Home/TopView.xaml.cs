/*
 * Drives the home screen's top view, which combines a map, saved "my locations", incident and
 * fraud mail summaries, tweets, news and a wanted-person alert. The constructor sets up the map
 * and subscribes once to app-wide events that rebuild the status, location buttons or whole
 * content. Refresh is the main path: it reloads permissions and location pins, fetches four JSON
 * feeds and tweets in parallel, and fills every bound list only when all five succeed. The lists
 * it stores (Top, Incident, Fraud) feed the "more" tap handlers, so those handlers rely on at
 * least one successful Refresh. Tap handlers are gated by App.Processing.RunPossible and push
 * pages or toggle map overlays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Runtime.CompilerServices;
using AlreVia.Localization;
using AlreVia.LocalDatabase;
using AlreVia.Pages.Layers;
using AlreVia.Service;
using AlreVia.IncoPoint;


using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using AlreVia.Items;
using AlreVia.Http;
using FFImageLoading.Forms;
using Pin = Xamarin.Forms.GoogleMaps.Pin;
using AiForms.Effects;
using System.Net.NetworkInformation;
using AlreVia.Pages.Push;

namespace AlreVia.Pages.Home
{
    public partial class TopView : AbstructHomeView
    {
        #region 変数

        /// <summary>
        /// Last successfully loaded top feed; Handle_AnnounceMore_Clicked passes its full News
        /// list, not just the three shown.
        /// </summary>
        TopItems Top;                        // Top
        List<City> Cities;                   // 市区町村
        /// <summary>
        /// Full incident feed from the last successful Refresh, unfiltered by my area; the
        /// more-handler and LatestMap read it.
        /// </summary>
        List<IncidentMailItem> Incident;     // 事件事故
        List<IncidentMailItem> Fraud;        // アポ電

        /// <summary>
        /// Map overlay helpers that draw layers on Map; each is given Page and Map before its
        /// ChangeMap call.
        /// </summary>
        LatestMap LatestMap = new LatestMap();   // 最新情報

        PoliceStationMap StationMap = new PoliceStationMap();           // 警察署
        PoliceRouteMap RouteMap = new PoliceRouteMap();                 // 交番
        ConvenienceStoreMap CSMap = new ConvenienceStoreMap();          // コンビニ

        CarouselTimer CTimer;               // カルーセルのタイマー

        #endregion

        #region プロパティ

        /// <summary>
        /// Whether location permission was granted on the last Refresh; App_ChangeMyLocation reads
        /// it to decide whether to offer a current-location button.
        /// </summary>
        public bool MyLocationEnabled
        {
            get { return (bool)GetValue(MyLocationEnabledProperty); }
            set { SetValue(MyLocationEnabledProperty, value); }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Builds the view, configures the map and wires events; data is not loaded here but by
        /// Refresh.
        /// </summary>
        public TopView()
        {
            InitializeComponent();

            // Blocks on the permission status check and discards the value; the actual request
            // happens in Refresh.
            _ = Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>().Result;
            // Limits zoom to levels 8 through 20, and hides the built-in location and zoom
            // controls because the view supplies its own buttons.
            Map.MinZoom = 8;
            Map.MaxZoom = 20;
            Map.UiSettings.MyLocationButtonEnabled = false;
            Map.UiSettings.CompassEnabled = true;
            Map.UiSettings.RotateGesturesEnabled = false;
            Map.UiSettings.ZoomControlsEnabled = false;

            // 最新情報
            LatestMap.Page = Parent as BaseMapPage;
            // LatestMap draws onto this view's map whenever Refresh calls its ChangeMap.
            LatestMap.Map = Map;

            // 東京二十三区
            Cities = Functions.GetTokyoCities();

            // 一度だけイベント登録
            App.ChangeMyArea += App_ChangeMyArea;
            // Subscribed in the constructor so each event is handled once per view instance.
            App.ChangeMyLocation += App_ChangeMyLocation;
            App.ChangeRank += App_ChangeRank;

            // 信者度を読み込む
            App_ChangeRank(null, null);

            // 再読み込み
            PullToRefreshLayout.Command = new Command(async () =>
            {
                // Refresh returns false when any feed fails, in which case it has already swapped
                // in the error view; the modal only adds a message.
                if (!await Refresh())
                {
                    Functions.ModalErrorMessage(null, Translate.Value("NetworkError"), Translate.Value("LoadingNetworkError"));
                }
                // Runs on both outcomes so the spinner always stops.
                PullToRefreshLayout.IsRefreshing = false;
            });
        }

        #endregion

        #region イベント登録時

        /// <summary>
        /// Rebuilds the status header from the current date and the rank returned by
        /// IncoPoint.Controller.GetItem; also called directly from the constructor to fill it at
        /// start-up.
        /// </summary>
        private void App_ChangeRank(object sender, EventArgs e)
        {
            IncoStatus incoDP = IncoPoint.Controller.GetItem();
            // An anonymous object is enough because the XAML only binds to these property names.
            StatusView.BindingContext = new
            {
                Day = DateTime.Now.ToString("d日"),
                WeekDay = DateTime.Now.ToString("dddd"),
                RankImage = incoDP.RankImage,
                RankName = incoDP.RankName,
            };
        }
        /// <summary>
        /// async void because it is an event handler; the Refresh result is ignored, so a failure
        /// here shows only the error view, not the modal.
        /// </summary>
        private async void App_ChangeMyArea(object sender, EventArgs e)
        {
            await Refresh();
        }
        /// <summary>
        /// Rebuilds the my-location button row and the matching map pins from the database, on the
        /// main thread because it changes UI.
        /// </summary>
        private void App_ChangeMyLocation(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Cleared first so repeated calls do not stack buttons.
                MyareaButtons.Children.Clear();
                if (MyLocationEnabled)
                {
                    // A null item builds the current-location button, offered only with location
                    // permission.
                    MyareaButtons.Children.Add(CreateMyLocationButton(null));
                }

                // マップのマイピンを削除
                Pin[] MyLocationPins = Map.Pins.Where(x => x.Tag != null && x.Tag.ToString().Equals("MyLocation")).ToArray();
                foreach (Pin p in MyLocationPins)
                {
                    Map.Pins.Remove(p);
                }

                bool add_plus = true;
                using (DBMyLocation db2 = new DBMyLocation())
                {
                    List<MyLocation> MyLocations = db2.GetItems().ToList();
                    // Caps saved locations at three: with 2 stored the plus button is added, with
                    // 3 it is not.
                    add_plus = MyLocations.Count() < 3;
                    foreach (MyLocation item in MyLocations)
                    {
                        MyareaButtons.Children.Add(CreateMyLocationButton(item));
                        // High ZIndex keeps saved-location pins above other overlay pins.
                        Map.Pins.Add(new Pin()
                        {
                            Label = "マイ地点",
                            Address = item.Name,

                            Position = new Position(item.Latitude, item.Longitude, 2000, false),
                            Icon = BitmapDescriptorFactory.FromBundle("ic_map_member1"),
                            Anchor = new Point(0.5, 1d),
                            ZIndex = 1000,
                            Tag = "MyLocation",
                        });
                    }
                }

                // The plus button opens the settings page for adding a location.
                if (add_plus)
                {
                    ImageButton Plus = new ImageButton
                    {
                        Source = "ic_plus",
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        WidthRequest = 30,
                        HeightRequest = 30,
                    };
                    Plus.Clicked += LocationButton_Clicked;
                    MyareaButtons.Children.Add(Plus);
                }
            });
        }
        #endregion

        #region リサイズ(スマホの中では発火しない）

        /// <summary>
        /// Sizes the map area to a 16:10 ratio of the device width, capped at half the device
        /// height.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Example: width 320 gives 320 / 16 * 10 = 200; with device height 360 the cap is 180,
            // so the map gets 180.
            float hsize = App.MyDevice.Width / 16 * 10;
            if (hsize > App.MyDevice.Height / 2)
            {
                hsize = App.MyDevice.Height / 2;
            }
            MapWrapper.HeightRequest = hsize;
        }
        #endregion

        #region 更新 --- オーバーライド

        /// <summary>
        /// Reloads all content; returns true only when every feed and the tweet load succeed.
        /// </summary>
        public async override Task<bool> Refresh()
        {
            // マイ地点のGPSを取得できるかロードする。
            PermissionStatus location_status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            // Must be set before App_ChangeMyLocation below, which reads it to decide on the
            // current-location button.
            MyLocationEnabled = location_status == PermissionStatus.Granted;

            // マイ地点
            App_ChangeMyLocation(null, null);

            // All five loads start together and are awaited as a group, so total time is that of
            // the slowest request.
            Task<string> topResult = WebRequest.GetAsync(WebRequest.GetActionUrl("json/top.json"));
            Task<string> telopResult = WebRequest.GetAsync(WebRequest.GetActionUrl("json/telop.json"));
            Task<string> incidentResult = WebRequest.GetAsync(WebRequest.GetUrl("json/incident/index_0.json"));
            Task<string> fraudResult = WebRequest.GetAsync(WebRequest.GetUrl("json/incident/index_3.json"));

            // Twitter
            TweetsUtil twitter = new TweetsUtil("tweets");
            Task<bool> tweetResult = twitter.LoadingAsync();

            await Task.WhenAll(new Task[] { topResult, telopResult, incidentResult, fraudResult, tweetResult });

            // Every deserialization and the tweet load must succeed; one failure leaves all
            // previous bindings and fields unchanged and shows the error view.
            if (WebRequest.DeserializeObject<TopItems>(topResult.Result, out TopItems top) && WebRequest.DeserializeObject<AnnounceItems>(telopResult.Result, out AnnounceItems telop) &&
                WebRequest.DeserializeObject<List<IncidentMailItem>>(incidentResult.Result, out List<IncidentMailItem> incident) && WebRequest.DeserializeObject<List<IncidentMailItem>>(fraudResult.Result, out List<IncidentMailItem> fraud) && tweetResult.Result)
            {
                // Stored so the "more" handlers can show the complete lists later.
                Top = top;
                Incident = incident;
                Fraud = fraud;

                // マイエリア
                List<int> address = new List<int>();
                using (DBMyArea db = new DBMyArea())
                {
                    // Area codes the user registered; an empty table means no area filter.
                    List<MyArea> AreaItems = db.GetItems().ToList();
                    address = AreaItems.Select(t => t.Code).ToList();
                }

                List<IncidentMailItem> incidentList = null;
                List<IncidentMailItem> fraudList = null;

                // 東京全域
                if (address.Count == 0)
                {
                    // No area chosen: newest three of each feed, regardless of city.
                    incidentList = incident.OrderByDescending(a => a.Registration).Take(3).ToList();
                    fraudList = fraud.OrderByDescending(a => a.Registration).Take(3).ToList();
                }
                // マイエリアを含む
                else
                {
                    // Each item's CityCode plus Constants.TOKYO_CODE is matched against stored
                    // area codes, then the newest three are kept.
                    incidentList = incident.Where(t => address.Contains(t.CityCode + Constants.TOKYO_CODE)).OrderByDescending(a => a.Registration).Take(3).ToList();
                    fraudList = fraud.Where(t => address.Contains(t.CityCode + Constants.TOKYO_CODE)).OrderByDescending(a => a.Registration).Take(3).ToList();
                }

                // Only three tweets, three news items and three mails of each kind appear on this
                // screen.
                var tweets = twitter.GetItems().Take(3).ToList();

                Mail.SetBinding(BindableLayout.ItemsSourceProperty, new Binding()
                {
                    Source = incidentList,
                });
                Apoden.SetBinding(BindableLayout.ItemsSourceProperty, new Binding()
                {
                    Source = fraudList,
                });
                Tweets.SetBinding(BindableLayout.ItemsSourceProperty, new Binding()
                {
                    Source = tweets,
                });
                Announce.SetBinding(BindableLayout.ItemsSourceProperty, new Binding()
                {
                    Source = top.News.Take(3).ToList(),
                });


                // 指名手配を取り出す。
                int[] incidentCodes = { 13005, 13009 };
                // Alert candidates: either listed category, an AddressCode other than "0", and
                // registered within 24 hours (23 hours ago qualifies, 25 does not).
                List<IncidentMailItem> targetIncident = incident.Where(t => incidentCodes.Contains(t.CategoryCode) && t.AddressCode != "0" && (DateTime.Now - t.Registration).TotalHours <= 24).ToList();

                Device.BeginInvokeOnMainThread(() =>
                {
                    // With no candidates the source is cleared and the panel hidden, so an old
                    // alert does not persist across refreshes.
                    if (targetIncident.Count != 0)
                    {
                        EmergencyNotes.SetBinding(BindableLayout.ItemsSourceProperty, new Binding()
                        {
                            Source = targetIncident,
                        });
                        Emergency.IsVisible = true;
                    }
                    else
                    {
                        BindableLayout.SetItemsSource(EmergencyNotes, null);
                        Emergency.IsVisible = false;
                    }
                });

                string myarea = string.Join("、", Functions.GetMyAreaCityNames());
                // Falls back to the label for the whole jurisdiction when no area names are
                // registered.
                myarea = string.IsNullOrEmpty(myarea) ? "警視庁管内" : myarea;

                MailNotFound.Text = myarea + "に配信されている情報はありません";
                // The not-found labels appear only when the filtered list is empty.
                MailNotFound.IsVisible = incidentList.Count <= 0;

                ApodenNotFound.Text = myarea + "に配信されている情報はありません";
                ApodenNotFound.IsVisible = fraudList.Count <= 0;

                TweetsNotFound.Text = "配信されている情報はありません";
                TweetsNotFound.IsVisible = tweets.Count <= 0;

                // 最新情報
                LatestMap.IncidentMails = Incident.Where(x => x.Registration >= DateTime.Now.AddMonths(-1)).ToList();
                LatestMap.ChangeMap();

                // The telop is rebuilt on each successful refresh with the single announce feed
                // loaded here.
                HomePage.Telop.Content = new TelopView(HomePage, new List<AnnounceItems>() { telop });

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (NewsWrapper.Content is NewsView news)
                    {
                        // The previous NewsView's StopNews callback is invoked before it is
                        // replaced.
                        news.StopNews?.Invoke();
                    }
                    // The new NewsView gets the first item of each list; FirstOrDefault yields
                    // null for empty lists.
                    NewsWrapper.Content = new NewsView(HomePage, this, top.News.FirstOrDefault(), incidentList.FirstOrDefault(), fraudList.FirstOrDefault(), tweets.FirstOrDefault());

                    // Loading and error placeholders are removed so only the scrolling body
                    // remains.
                    Children.Remove(LoadingError);
                    Children.Remove(Loading);

                    PullToRefreshLayout.Content = ScrollBody;

                    // Removing before adding keeps exactly one CameraIdled subscription however
                    // many times Refresh succeeds.
                    Map.CameraIdled -= Map_CameraIdled;
                    Map.CameraIdled += Map_CameraIdled;
                });
                return true;
            }
            else
            {
                // Shows the error view in place of the content and stops the pull-to-refresh
                // spinner.
                Device.BeginInvokeOnMainThread(() =>
                {
                    PullToRefreshLayout.Content = LoadingError;
                    PullToRefreshLayout.IsRefreshing = false;
                });
                return false;
            }
        }
        #endregion

        #region Tapped イベントハンドラー

        /// <summary>
        /// Opens the my-location settings page modally, without animation, inside its own
        /// navigation bar.
        /// </summary>
        private void LocationButton_Clicked(object sender, EventArgs e)
        {
            // Every guarded handler returns early when App.Processing.RunPossible is false.
            if (!App.Processing.RunPossible()) { return; }

            NavigationPage MyLocationPage = new NavigationPage(new SettingMyLocationPage())
            {
                BarBackgroundColor = Color.FromHex("#38B700"),
                BarTextColor = Color.White
            };

            HomePage.Navigation.PushModalAsync(MyLocationPage, false);
            return;
        }

        private void Handle_Inco_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) { return; }

            HomePage.NaviPagePushed(new IncoPage(), App.Animation);
        }

        private void Handle_Announce_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) { return; }

            // The tapped view's BindingContext is the AnnounceItems it displays; other contexts
            // are ignored.
            if ((sender as View)?.BindingContext is AnnounceItems announce)
            {
                HomePage.PushAnnounce(announce);
            }
        }

        private void Handle_AnnounceMore_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) { return; }
            // Uses the full News list from the last successful Refresh.
            HomePage.NaviPagePushed(new AnnouncePage(this, Top.News) { BarBackgroundColor = ThemeColor, BarTextColor = ForeColor }, App.Animation);
        }

        private void Handle_Mail_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) { return; }
            // Only when the tapped item converts to an IncidentMailItem are points awarded and the
            // map page opened.
            if (Functions.DeserializeItems(sender, out IncidentMailItem des))
            {
                // Adds one point under "Mail" before the detail page is pushed.
                IncoPoint.Controller.PointUp("Mail", 1, false);
                HomePage.NaviPagePushed(new PushMapPage("map", des.Name, des.Body, des.Id) { BarBackgroundColor = ThemeColor, BarTextColor = ForeColor }, App.Animation);
            }
        }

        private void Handle_MailMore_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) { return; }

            // Passes every incident, newest first, ignoring the my-area filter used for the top
            // three.
            List<IncidentMailItem> mail = Incident.OrderByDescending(a => a.Registration).ToList();
            HomePage.NaviPagePushed(new MailPage(this, mail) { Title = "メールけいしちょう", BarBackgroundColor = ThemeColor, BarTextColor = ForeColor }, App.Animation);
        }

        private void Handle_FraudMore_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) { return; }

            // Same as the mail list but for the fraud feed, again without the area filter.
            List<IncidentMailItem> mail = Fraud.OrderByDescending(a => a.Registration).ToList();
            HomePage.NaviPagePushed(new MailPage(this, mail) { Title = "アポ電情報", BarBackgroundColor = ThemeColor, BarTextColor = ForeColor }, App.Animation);
        }

        private void Handle_PatrolButton_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) { return; }

            // Patrol page opens modally without animation in its own navigation bar.
            NavigationPage PatrolNaviPage = new NavigationPage(new PatrolPage())
            {
                BarBackgroundColor = Color.FromHex("#f29c2b"),
                BarTextColor = Color.White
            };
            HomePage.Navigation.PushModalAsync(PatrolNaviPage, false);
        }

        private void Handle_PoliceButton_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) { return; }

            // Toggles the button state and either draws the police-station layer on this map or
            // disposes it.
            PoliceStationButton.IsActive = !PoliceStationButton.IsActive;
            if (PoliceStationButton.IsActive)
            {
                // 最新情報
                StationMap.Page = Parent as Page;
                StationMap.Map = Map;
                StationMap.ChangeMap();
            }
            else
            {
                StationMap.Dispose();
            }
        }

        private void Handle_Route_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) { return; }


            // Toggles the route layer the same way as the police-station button.
            Route.IsActive = !Route.IsActive;
            if (Route.IsActive)
            {
                // 最新情報
                RouteMap.Page = Parent as Page;
                RouteMap.Map = Map;
                RouteMap.ChangeMap();
            }
            else
            {
                RouteMap.Dispose();
            }
        }

        /// <summary>
        /// Moves the camera to a saved location when the button's context is a MyLocation,
        /// otherwise to the device's position; this handler has no processing guard.
        /// </summary>
        private async void Handle_Clicked_MyLocation(object sender, EventArgs e)
        {
            if ((sender as View)?.BindingContext is MyLocation tap_area)
            {
                // Camera moves run on the main thread because the current-location branch resumes
                // after an await.
                Position pos = new Position(tap_area.Latitude, tap_area.Longitude, 2000, false);
                Device.BeginInvokeOnMainThread(() => Map.MoveCamera(CameraUpdateFactory.NewPosition(pos)));
            }
            else
            {
                // 現在地	
                Position pos = await Functions.GetCurrentLocation(new CancellationTokenSource(), GeolocationAccuracy.Medium, TimeSpan.FromSeconds(3));
                // The location is requested at medium accuracy with a three-second timeout.
                Device.BeginInvokeOnMainThread(() => Map.MoveCamera(CameraUpdateFactory.NewPosition(pos)));
            }
        }

        #endregion

        /// <summary>
        /// Opens the fraud-call map page with the view's theme colours.
        /// </summary>
        private void Handle_ApodenMap_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) { return; }

            HomePage.NaviPagePushed(new ApodenMap()
            {
                BarBackgroundColor = ThemeColor,
                BarTextColor = ForeColor
            }, App.Animation);
        }
    }
}
