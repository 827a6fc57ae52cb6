using AlreVia.Config;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using AlreVia.Pages.Layers;
using AlreVia.Views;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;


namespace AlreVia.Pages
{
    public partial class PatrolPage : BaseMapPage
    {
        PatrolViewModel VM;
        string PatrolSession;
        private AbstructLayer DrawMap { get; set; }
        private string ViewLayerName { get; set; }
        private MapLayerType CurrentMapLayerType { get; set; } = MapLayerType.NewChild;
        private LatestMap LatestMap = new LatestMap();
        private Dictionary<MapLayerType, AbstructLayer> MapLayers = new Dictionary<MapLayerType, AbstructLayer>();
        private bool isTimerRunning = false;
        private bool isCalledByMapPage = false;

        private bool IsNowLoading
        {
            get { return LoadingOverlay.IsVisible; }
            set
            {
                // The setter posts to the main thread, so it may be called from background tasks.
                // The getter reads the current visibility directly.
                Device.BeginInvokeOnMainThread(() =>
                {
                    LoadingOverlay.IsVisible = value;
                });
            }
        }

        public PatrolPage()
        {
            InitializeComponent();
            LoadingError.Retry += LoadingError_Retry;
            // The loading view is shown until LoadingAsync swaps in Body or LoadingError.
            Content = Loading;


            BindingContext = VM = new PatrolViewModel();

            // 地図
            Map.InitialCameraUpdate = CameraUpdateFactory.NewCameraPosition(
                new CameraPosition(new Position(Constants.LATITUDE, Constants.LONGITUDE, 2000), Constants.TOPMAP_ZOOM));

            LatestMap.Page = this.Parent as Page;
            LatestMap.Map = Map;

            // Forced because CurrentMapLayerType already starts as NewChild, so without isForce
            // the same-layer check would return before any layer is created.
            ChangeMapType(CurrentMapLayerType, true);
            Task.Run(async () =>
            {
                // Waits at most 3 seconds for a position. On error the camera stays at the
                // configured default position.
                var position = await Functions.GetCurrentLocation(TimeSpan.FromSeconds(3));
                if (!position.IsError)
                {
                    await Map.MoveCamera(CameraUpdateFactory.NewCameraPosition(
                        new CameraPosition(position, Constants.TOPMAP_ZOOM)));
                }
            });
        }

        public PatrolPage(bool isCalledByMapPage) : this()
        {
            this.isCalledByMapPage = isCalledByMapPage;

            LatestMap.Page = this.Parent as Page;
            LatestMap.Map = Map;
        }

        /// <summary>
        /// ローディング
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> LoadingAsync()
        {
            // ##################################
            // ■地図の非同期ロード
            // ##################################
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            // The my-location layer is enabled only when permission is Granted. Denied or
            // undetermined both leave it off.
            bool isLocationEnabled = status == PermissionStatus.Granted ? true : false;

            // 地図
            Device.BeginInvokeOnMainThread(() =>
            {
                Map.MyLocationEnabled = isLocationEnabled;
                Map.UiSettings.CompassEnabled = true;
                Map.UiSettings.RotateGesturesEnabled = false;
            });

            // ##################################
            // ■ポイントの非同期ロード
            // ##################################
            bool updated = await UpdatePatrolAsync();

            // Body is shown only when the summary loaded. Otherwise the error view with a retry
            // button replaces the loading view and loading stops here.
            if (updated)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Content = Body;
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Content = LoadingError;
                });

                return false;
            }

            // The flag is set before the help page opens, so the page appears automatically only
            // once even if it is later closed early or loading is retried.
            if (UserSettings.FIRST_FLAG_PATROL_HELP == 0)
            {
                UserSettings.ChangeFirstFlagPatrolHelp(1);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Short delay so the help modal opens after the Body content has been shown.
                    await Task.Delay(500);
                    await LaunchHelpPage();
                });
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                LatestMap.ChangeMap();
            });

            return true;
        }


        private async void LoadingError_Retry(object sender, EventArgs e)
        {
            // The loading view is restored before the whole load sequence is rerun.
            Device.BeginInvokeOnMainThread(() =>
            {
                Content = Loading;
            });

            await Task.Delay(200);
            await LoadingAsync();
        }

        /// <summary>
        /// パトロール情報取得
        /// </summary>
        private async Task<bool> UpdatePatrolAsync()
        {
            var url = WebRequest.GetUrl("summary/patrol", false);

            var query = new Dictionary<string, string>()
            {
                { "user_id", UserSettings.USER_ID }
            };

            string strJson = await WebRequest.GetAsync(url, query);
            // On a failed parse, App.PatrolRankItem keeps its previous value and the caller shows
            // the error view.
            if (Functions.DeserializeObject(strJson, out PatrolRankItem result))
                App.PatrolRankItem = result;
            else
                return false;

            VM.MyPoint = App.PatrolRankItem.Total;
            VM.MyRank = App.PatrolRankItem.TotalRank;

            return true;
        }

        /// <summary>
        /// 閉じて終了
        /// </summary>
        private async void Clsoe_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
                return;

            if (VM.PatrolMode)
            {
                // パトロールモード中は終了時に確認ダイアログを表示し、終了時はパトロールを終了させて地図ページへ戻る
                if(!await DisplayAlert("", "パトロールを終了して画面を閉じます。よろしいですか。", "OK", "キャンセル"))
                    return;

                IsNowLoading = true;
                // Both timers started by StartTimer return this flag, so clearing it stops them at
                // their next tick. It is cleared before PatrolFinish so no 20-second save runs
                // while the finish is in progress.
                isTimerRunning = false;

                if (!await PatrolFinish())
                {
                    // エラー時はパトロールを終了するか選択する
                    if (!await Application.Current.MainPage.DisplayAlert("", "パトロールの保存が完了できませんでした。ポイントを獲得できませんが、このまま終了しますか。", "終了する", "キャンセル"))
                    {
                        // The user chose to keep patrolling, so the timers are restarted and the
                        // overlay is hidden.
                        StartTimer();
                        IsNowLoading = false;
                        return;
                    }
                    
                    ClearPatrolMode();
                }
            }

            await Navigation.PopModalAsync(false);
        }

        private async void Handle_Clicked_PatrolStart(object sender, EventArgs e)
        {
            if (await Functions.GetCurrentLocation(TimeSpan.FromSeconds(3)) is Position position)
            {
                // データベースに保存
                PatrolSession = $"{Functions.GetJSTWithNTP():yyyyMMddHHmmssfff}{UserSettings.USER_ID}";
                new DBPatrolLocation().SaveItem(new PatrolLocation
                {
                    PatrolSession = PatrolSession,
                    Latitude = position.Latitude,
                    Longitude = position.Longitude,
                    Status = PatrolStatus.Start
                });
                // The active session is also kept in UserSettings, outside this page.
                UserSettings.CurrentPatrolSession = PatrolSession;

                // 地図にピン
                CreateCurrentLocationPin("patrol_start_pin");

                // ボタンなどの表示切り替え・タイマースタート
                VM.PatrolMode = true;
                StartTimer();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", "現在地を取得できませんでした", "OK");
            }
        }

        /// <summary>
        /// パトロール中の処理
        /// </summary>
        private void StartTimer()
        {
            isTimerRunning = true;

            // 経過時間
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                if (isTimerRunning)
                {
                    DateTime dateTime = Functions.GetJSTWithNTP();
                    if (dateTime != DateTime.MinValue)
                        VM.CurrentTime = dateTime;
                    else
                        VM.CurrentTime = VM.CurrentTime.AddMilliseconds(500);
                }

                // 戻り値trueだと継続、falseだと終了
                return isTimerRunning;
            });

            // 20秒毎にパトロールポイントを保存
            Device.StartTimer(TimeSpan.FromMilliseconds(20000), () =>
            {
                if (VM.PatrolMode)
                {
                    Task.Run(async () => await SavePatrol(PatrolStatus.InProgress));
                }

                // 戻り値trueだと継続、falseだと終了
                return isTimerRunning;
            });
        }

        private async void Handle_Clicked_PatrolFinish(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
                return;

            if (!await DisplayAlert("", "パトロールを終了します。よろしいですか。", "OK", "キャンセル"))
                return;

            // 動作中フラグ解除
            IsNowLoading = true;
            isTimerRunning = false;

            if (!await PatrolFinish())
            {
                // エラー時はパトロールを終了するか選択する
                if (await Application.Current.MainPage.DisplayAlert("", "パトロールの保存が完了できませんでした。ポイントを獲得できませんが、このまま終了しますか。", "終了する", "キャンセル"))
                    ClearPatrolMode();

                StartTimer();
                IsNowLoading = false;
            }
        }

        private async Task<bool> FinishPatrol()
        {
            // 通信を開始
            if (await Functions.GetCurrentLocation(TimeSpan.FromSeconds(3)) is Position position && !position.IsError)
            {
                PatrolLocation patrol = null;
                // SavePatrol stores a Finish row and sends App.Requests. Only if that succeeds is
                // the POST to "patrol" made, with the session passed as a header. Its response is
                // added to App.Requests as a PatrolRecord.
                if (await SavePatrol(PatrolStatus.Finish))
                {
                    patrol = new PatrolLocation
                    {
                        PatrolSession = PatrolSession,
                        Latitude = position.Latitude,
                        Longitude = position.Longitude,
                        Status = PatrolStatus.Finish
                    };

                    // DBに保存
                    new DBPatrolLocation().SaveItem(patrol);

                    // ポイント計算
                    var headers = new Dictionary<string, string>()
                    {
                        { "PatrolSession", PatrolSession },
                    };
                    string responseJson = await WebRequest.PostAsync(WebRequest.GetUrl("patrol", false), headers);
                    App.Requests.Add(new PatrolRecord(responseJson));
                }
                else
                {
                    // If the finish save fails, a fresh position is stored with Status Error for
                    // the same session instead.
                    if (await Functions.GetCurrentLocation(TimeSpan.FromSeconds(3)) is Position position1 && !position1.IsError)
                    {
                        patrol = new PatrolLocation
                        {
                            PatrolSession = PatrolSession,
                            Latitude = position1.Latitude,
                            Longitude = position1.Longitude,
                            Status = PatrolStatus.Error
                        };

                        new DBPatrolLocation().SaveItem(patrol);
                    }
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("", "現在地を取得できませんでした", "OK");
            }

            // Patrol mode is cleared on every path, including when no location could be obtained.
            ClearPatrolMode();

            return true;
        }

        private void ClearPatrolMode()
        {
            VM.PatrolMode = false;

            // Removal is posted to the main thread rather than done inline, so the Pins collection
            // is not modified while this foreach is still enumerating it.
            foreach (var pin in Map.Pins)
            {
                if (pin.Tag.Equals(PatrolSession))
                    Device.BeginInvokeOnMainThread(() => { Map.Pins.Remove(pin); });
            }

            // パトロールセッションをクリア
            PatrolSession = string.Empty;
        }

        private async void Handle_Clicked_City_Activity(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
                return;

            // Waits up to 11 × 50 ms = 550 ms for the summary request to fill PatrolRankItem
            // before giving up.
            for (int counter = 0; App.PatrolRankItem == null && counter <= 10; counter++)
                await Task.Delay(50);

            if (App.PatrolRankItem == null)
            {
                await DisplayAlert("", "パトロール情報を取得できませんでした", "OK");
                return;
            }

            var page = new CityActivityPage(App.PatrolRankItem?.Rank);
            await Navigation.PushAsync(page, App.Animation);
        }

        private async void Handle_Clicked_Mypato(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
                return;

            // Same bounded wait as the activity page, 550 ms at most.
            for (int counter = 0; App.PatrolRankItem == null && counter <= 10; counter++)
                await Task.Delay(50);

            if (App.PatrolRankItem == null)
            {
                await DisplayAlert("", "パトロール情報を取得できませんでした", "OK");
                return;
            }

            await Navigation.PushAsync(new MyPatrolPage(), App.Animation);
        }

        private async void Handle_Clicked_Help(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
                return;

            await LaunchHelpPage();
        }

        /// <summary>
        /// FAQ
        /// </summary>
        private async Task LaunchHelpPage()
        {
            // タイムスタンプを取得
            string timeStamp = Revision.PATROL_HELP_TIMESTAMP;
            string get_time_stamp = await WebRequest.GetAsync(WebRequest.GetUrl("html/patrol/timestamp", true));
            // The server timestamp is stored whenever it differs from the saved one. It is used as
            // the v= query value, so a changed help page is not served from cache.
            if (Revision.PATROL_HELP_TIMESTAMP != get_time_stamp)
            {
                // 初回起動 or バージョン更新時
                timeStamp = get_time_stamp;
                Revision.UpdatePatrolHelpTimestamp(get_time_stamp);
            }

            string url = WebRequest.GetUrl($"html/patrol/patrol_help.html?v={timeStamp}", false);
            var webViewPage = new PatrolHelpWebviewPage("防犯パトロールの使い方", url);
            webViewPage.RegisterAction(args =>
            {
                // Closing from inside the help page pops the whole modal NavigationPage.
                Navigation.PopModalAsync(App.Animation);
            });
            var navigationPage = new NavigationPage(webViewPage) { BarBackgroundColor = Color.FromHex("#f29c2b"), BarTextColor = Color.White };

            await Navigation.PushModalAsync(navigationPage, App.Animation);
        }

        private void Handle_Clicked_Caution(object sender, EventArgs e)
        {
            var page = new PatrolCautionPage();
            Navigation.PushPopupAsync(page);
        }

#if false
        /// <summary>
        /// パトロールを保存する
        /// </summary>
        private async Task<bool> SavePatrol(PatrolStatus status)
        {
            // The point is written to the local database before sending. When no usable position
            // is available, nothing is stored and false is returned. When sending fails, the
            // stored row remains and false is returned.
            if (await Functions.GetCurrentLocation() is Position position && !position.IsError)
            {
                await App.DatabaseHelper.InsertAsync(new Patrol
                {
                    PatrolSession = PatrolSession,
                    Latitude = position.Latitude,
                    Longitude = position.Longitude,
                    Status = status
                });
            }
            else
                return false;

            bool isSuccessed = await App.Requests.SendsAsync();

            if (!isSuccessed)
            {
                return false;
            }

            return true;
        }
#endif

        /// <summary>
        /// 現在地にピンを立てる(パトロール終了時に消すためTagはパトロールセッション)
        /// </summary>
        private async void CreateCurrentLocationPin(string icon)
        {
            var position = await Map.GetMyLocation();
            Device.BeginInvokeOnMainThread(() =>
            {
                Map.Pins.Add(new Pin
                {
                    Type = PinType.Place,
                    Label = "パトロール開始",
                    Position = position,
                    Icon = BitmapDescriptorFactory.FromBundle(icon),
                    Tag = PatrolSession
                });
            });
        }

        #region レイヤー
        void Button_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
                return;

            // ClassId of the tapped label must be a MapLayerType name. The TryParse result is not
            // checked.
            Enum.TryParse((sender as ClickableLabel).ClassId, out MapLayerType type);
            Scroll.ScrollToAsync(sender as ClickableLabel, ScrollToPosition.Center, false);
            // Every header label is restyled, so exactly the tapped one shows SelectedStyle.
            for (int i = 0; i < Header.Children.Count; i++)
            {
                var child = Header.Children[i] as ClickableLabel;
                child.Style = child.Equals(sender) ? SelectedStyle : BaseStyle;
            }
            ChangeMapType(type);
        }

        void ChangeMapType(MapLayerType mapLayerType, bool isForce = false)
        {
            if (!isForce && mapLayerType == CurrentMapLayerType)
                return;

            // The previous layer is disposed before switching, so its drawing does not remain on
            // the map.
            if (DrawMap != null)
            {
                DrawMap.Dispose();
                DrawMap = null;
            }

            CurrentMapLayerType = mapLayerType;
            // Layer classes are resolved by naming convention: the enum name plus "Map" in
            // AlreVia.Pages.Layers. An enum value without a matching class leaves layer null.
            Type layer = Type.GetType($"AlreVia.Pages.Layers.{mapLayerType.ToString()}Map");
            // One instance per layer type is kept in MapLayers and reused. Page and Map are
            // assigned only when the instance is first created.
            if (!MapLayers.ContainsKey(mapLayerType))
            {
                var instance = Activator.CreateInstance(layer) as AbstructLayer;
                MapLayers.Add(mapLayerType, instance);
                DrawMap = instance;
                DrawMap.Page = this;
                DrawMap.Map = Map;
            }
            else
                DrawMap = MapLayers[mapLayerType];

            Device.BeginInvokeOnMainThread(() =>
            {
                LayerDescription.Text = MapLayers[mapLayerType].Description;
                DrawMap.ChangeMap();
            });
        }
        #endregion

        public override void StartLoading()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsNowLoading = true;
            });
        }

        public override void FinishLoading()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsNowLoading = false;
            });
        }
    }
}
