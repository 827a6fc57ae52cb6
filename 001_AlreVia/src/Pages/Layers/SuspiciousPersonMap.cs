/*
 * Shows suspicious-person incidents on the map as one of two views picked by a segmented control:
 * monthly statistics parsed from a tab-separated file, or incident mails parsed from JSON.
 * LoadAndRefresh fetches both feeds at once and fills TokeiData and MailData. It also fills the
 * period and category filter dictionaries that decide what is drawn. Segment_ValueChanged is the
 * single redraw path, reached after loading, on a segment change, and after a filter popup closes
 * with a change. After a redraw or camera stop, the items inside the visible region are sent to
 * the sheet view, newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Localization;
using AlreVia.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia.Pages.Layers
{
    /// <summary>
    /// 前兆事案マップ
    /// </summary>
    public class SuspiciousPersonMap : AbstructLayer
    {
        /// <summary>
        /// 統計情報の期間
        /// </summary>
        private Dictionary<string, MapFilterItems> TokeiSpan = new Dictionary<string, MapFilterItems>();

        /// <summary>
        /// メール情報の期間
        /// </summary>
        private Dictionary<string, MapFilterItems> MailSpan = new Dictionary<string, MapFilterItems>();

        /// <summary>
        /// 統計情報の絞込み
        /// </summary>
        private Dictionary<string, MapFilterItems> TokeiFilter = new Dictionary<string, MapFilterItems>();

        /// <summary>
        /// 統計情報
        /// </summary>
        private AddressItems[] TokeiData;

        /// <summary>
        /// メール情報
        /// </summary>
        private AddressItems[] MailData;

        /// <summary>
        /// 表示データ
        /// </summary>
        private AddressItems[] DisplayData;

        /// <summary>
        /// セグメントコントロール
        /// </summary>
        private SegmentedControl Segment = new SegmentedControl();

        /// <summary>
        /// マップページオブジェクトアクセサ
        /// </summary>
        private BaseMapPage MapPage
        {
            get
            {
                // A direct cast, so a Page that is not a BaseMapPage throws InvalidCastException,
                // while a null Page gives null for the MapPage?. calls.
                return (BaseMapPage)Page;
            }
        }

        /// <summary>
        /// フィルタが変更されたら
        /// </summary>
        private bool IsFilterChange = false;

        /// <summary>
        /// シートビューオブジェクトアクセサ
        /// </summary>
        private SuspiciousPersonSheetView LayerSheetView
        {
            get
            {
                // Casts the SheetView that the constructor sets to a SuspiciousPersonSheetView.
                return (SuspiciousPersonSheetView)SheetView;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SuspiciousPersonMap() : base()
        {
            // Starts true because segment 0 (statistics) is selected below, and
            // Segment_ValueChanged sets it again on every switch.
            HasLegend = true;
            SheetView = new SuspiciousPersonSheetView();
            // Option index 0 is the statistics view and index 1 is the mail view; the code
            // everywhere tests SelectedSegment against 0 to tell them apart.
            Segment.Children = new SegmentedControlOption[]
            {
                new SegmentedControlOption(){ Text = "統計情報" },
                new SegmentedControlOption(){ Text = Device.RuntimePlatform.Equals("Android") ? "メール" : "メールけいしちょう" },
            };
            Segment.FontSize = 11;
            Segment.OnSegmentSelected += Segment_ValueChanged;
            // The handler is attached before this assignment, but if setting it raises the event,
            // the handler returns at once because TokeiData and MailData are still null.
            Segment.SelectedSegment = 0;
        }

        /// <summary>
        /// 地図オブジェクト初期化
        /// </summary>
        /// <param name="token"></param>
        protected override void Initialize(CancellationToken token)
        {
            // 地図に表示範囲を指定
            Map.MinZoom = 8;
            Map.MaxZoom = 16.50f;

            // レイヤタイトル
            LayerTitle = "前兆事案情報";

            // 狭域制御ズームレベル
            AreaLimitZoomLevel = 11.75;

            // Pin click event
            Map.PinClicked -= PinClicked;
            // Removing first keeps a single subscription if Initialize runs more than once.
            Map.PinClicked += PinClicked;

            // セグメントコントロールを配置する
            SetSegmentControl(Segment, 0, 220);

            // シートビュークリック
            LayerSheetView.ItemTapped += Handle_SheetView_ItemTapped;

            // データのロード
            LoadInBackground();
        }

        /// <summary>
        /// 最新データをロードし画面表示を更新する
        /// </summary>
        protected override async Task<bool> LoadAndRefresh()
        {
            // On success, FinishLoading is called from Segment_ValueChanged's main-thread
            // callback; on the empty-data path it is called below.
            MapPage?.StartLoading();

            var tokeiResult = WebRequest.GetAsync(WebRequest.GetUrl("map/pd/fushinsya/ja.tsv"));
            // Both requests start before either is awaited, so the two downloads overlap.
            var mailResult = WebRequest.GetAsync(WebRequest.GetUrl("json/incident/full_1.json"));

            // Once WhenAll completes, reading .Result on either task returns without blocking.
            await Task.WhenAll(tokeiResult, mailResult);

            // 統計情報リストを作成
            List<AddressItems> tokei = new List<AddressItems>();

            // 統計情報リストを取得
            var csvs = tokeiResult.Result.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            // Stays empty until the header row is read, so isLatest is false for any data row that
            // comes before it.
            string curYM = "";
            foreach (var row in csvs)
            {
                var items = row.Replace("\r", "").Replace("\n", "").Split('\t');
                // A non-empty row with no tab is the period header; it must come before the data rows,
                // because curYM is empty until then and no row can be marked as latest.
                if (items.Length == 1 && items[0].Length > 0)
                {
                    // 対象年月の取得
                    var match = System.Text.RegularExpressions.Regex.Match(items[0], @"～(\d{4})年0?(\d{1,2})月0?(\d{1,2})日");
                    // The month group is padded to two digits, so month 4 of year YYYY gives
                    // "YYYY04", the same yyyyMM form as column 7 that isLatest compares against.
                    curYM = match.Groups[1].Value + match.Groups[2].Value.PadLeft(2, '0');

                    // 前月の取得
                    DateTime curM = new DateTime(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), 1);
                    // The month before the header month, used only in the "以前" labels for the
                    // older entries.
                    DateTime nextM = curM.AddMonths(-1);

                    // 絞込みリストを作成
                    TokeiFilter.Add("1", new MapFilterItems(1, "子供(" + curM.ToString("yyyy年MM月") + ")", "事案種別", "ic_map_suspicious_person11", true, new int[] { 11 }));
                    TokeiFilter.Add("2", new MapFilterItems(2, "子供(" + nextM.ToString("yyyy年MM月以前") + ")", "事案種別", "ic_map_suspicious_person1", true, new int[] { 1 }));
                    TokeiFilter.Add("3", new MapFilterItems(3, "女性(" + curM.ToString("yyyy年MM月") + ")", "事案種別", "ic_map_suspicious_person12", true, new int[] { 12 }));
                    TokeiFilter.Add("4", new MapFilterItems(4, "女性(" + nextM.ToString("yyyy年MM月以前") + ")", "事案種別", "ic_map_suspicious_person2", true, new int[] { 2 }));
                }
                else if (items.Length >= 8)
                {
                    // 対象年月
                    DateTime date = DateTime.ParseExact(items[7], "yyyyMM", null);

                    // 未来の年月および表示範囲の年月に満たない場合は除外
                    if (date > DateTime.Now || date < MapLimitTime)
                    {
                        // Because ParseExact gives the first day of the month, rows for the
                        // current month pass the future check.
                        continue;
                    }

                    // 警察署
                    long policeStation = long.Parse(items[0]);

                    // 経度
                    double lon = double.Parse(items[1]);

                    // 緯度
                    double lat = double.Parse(items[2]);

                    // 前兆認知件数
                    int cog = int.Parse(items[3]);

                    // 市区町村
                    int cityCode = int.Parse(items[4]);

                    // 罪種コード
                    int category = Functions.ZenToHanNum(items[5]);

                    // ナンバリング
                    string categoryNum = items[6];

                    //最新情報としてマーク
                    bool isLatest = items[7] == curYM;

                    // 分類
                    int type = category <= 12 ? 1 : 2;
                    // Example: category 5 in the header month gives 1 + 10 = 11 (children,
                    // latest); category 13 in an older month gives 2 (women, earlier).
                    type += isLatest ? 10 : 0;

                    // 対象年月
                    int dt = int.Parse(items[7]);

                    // 見出し
                    string crimeName = category <= 12 ? "子供に対する前兆事案" : "女性に対する前兆事案";

                    // 絞込み期間のセット
                    if (!TokeiSpan.ContainsKey(dt.ToString()))
                    {
                        // One period entry per distinct yyyyMM; only the header month starts
                        // switched on, so statistics first show the latest month alone.
                        TokeiSpan.Add(dt.ToString(), new MapFilterItems(dt, date, dt.ToString() == curYM, new int[] { dt }));
                    }

                    // 統計情報の配列に追加
                    tokei.Add(ConvAddressItems(date, type, cityCode, crimeName, 1, lat, lon));
                }
            }

            // 詳細メールの配列を取得
            var mailList = new List<AddressItems>();
            // If deserialization fails, mailList stays empty and the count check below reports a
            // network error.
            if (WebRequest.DeserializeObject(mailResult.Result, out List<IncidentMailItem> objList))
            {
                foreach (var item in objList)
                {
                    // 表示範囲の年月に満たない場合は除外
                    if (item.Registration < MapLimitTime)
                    {
                        // Mails registered before MapLimitTime get no period entry and are not
                        // drawn.
                        continue;
                    }

                    // 年月のフィルタを作成
                    var sendAt = item.Registration.ToString("yyyyMM");
                    if (!MailSpan.ContainsKey(sendAt))
                    {
                        int sendAtInt = int.Parse(sendAt);
                        int currentMailSpan = int.Parse(DateTime.Now.AddMonths(-1).ToString("yyyyMM"));
                        // yyyyMM integers sort in month order because the year comes first, so
                        // only mails from the current or the previous month start switched on.
                        bool defaultMailActive = sendAtInt >= currentMailSpan;
                        MailSpan.Add(sendAt, new MapFilterItems(sendAtInt, item.Registration, defaultMailActive, new int[] { sendAtInt }));
                    }

                    // 表示配列にコンバート
                    mailList.Add(ConvMailItems(item));
                }
            }

            // Both feeds must give at least one item. Otherwise TokeiData and MailData keep their
            // earlier values (null on a first load), and Segment_ValueChanged draws nothing.
            if (tokei.Count == 0 || mailList.Count == 0)
            {
                Functions.ModalErrorMessage(null, Translate.Value("NetworkError"), Translate.Value("LoadingNetworkError"), false);
                MapPage?.FinishLoading();
                return false;
            }

            TokeiData = tokei.ToArray();
            // Both arrays must be set before the call below, because Segment_ValueChanged returns
            // early while either is null.
            MailData = mailList.ToArray();

            // マップ描画
            Segment_ValueChanged(null, new SegmentSelectEventArgs()
            {
                NewValue = Segment.SelectedSegment
            });

            // Segment_ValueChanged is async void and not awaited, so true is returned before the
            // drawing and FinishLoading are done.
            return true;


        }

        /// <summary>
        /// AddressItemsに変換する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cityCode"></param>
        /// <param name="crimeName"></param>
        private AddressItems ConvAddressItems(DateTime curYM, int type, int cityCode, string crimeName, int count, double latitude = 0, double longitude = 0)
        {
            // 市区町村名称取得
            string cityName = App.CityInfo.Where(x => x.Code == cityCode + Constants.TOKYO_CODE).Select(x => x.Name).FirstOrDefault();

            // 変換後
            var newItems = new AddressItems()
            {
                Type = type,
                CityCode = cityCode,
                SendAt = curYM,
                Title = "前兆事案(統計情報)",
                Body = curYM.ToString("yyyy年MM月、" + cityName + "で" + crimeName + "が発生しました。"),
                Longitude = longitude,
                Latitude = latitude,
                Logo = type == 1 || type == 11 ? "子供" : "女性",
                LogoBackColor = type == 1 || type == 11 ? Color.FromHex("#3dd0c8") : Color.FromHex("#f55585"),
                Count = 1,
                Tag = null
            };
            return newItems;
        }

        /// <summary>
        /// セグメントコントロールが変更されたら
        /// </summary>
        /// <param name="sender">呼出もと</param>
        /// <param name="e">イベントハンドラ</param>
        private async void Segment_ValueChanged(object sender, SegmentSelectEventArgs e)
        {
            // まだデータが到着していないときは何もしない
            if (TokeiData == null || MailData == null)
            {
                // Returns before StartLoading, so no loading indicator is left running.
                return;
            }

            // レイヤの種類を更新
            LayerType = Segment.Children[e.NewValue].Text;

            MapPage?.StartLoading();
            // Waits 150 ms after StartLoading so the indicator can appear before the map elements
            // are rebuilt.
            await Task.Delay(150);

            // 地図から当該レイヤが持つ画像を削除
            MapUtility.RemoveMapElements(Map, MapPins, MapPolygons);

            // Index 0 draws statistics (pins plus city polygons, with a legend); any other index
            // draws the mail view.
            if (e.NewValue == 0)
            {
                // 統計情報
                HasLegend = true;

                // 統計情報表示
                TokeiBuilder();
            }
            else
            {
                // 詳細
                HasLegend = false;

                // 詳細メールの表示
                MailBuilder();
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // Calls the camera-idle handler directly so the sheet view lists the newly drawn
                // data without waiting for a camera move.
                OnCameraIdled(null, null);
                MapPage?.FinishLoading();
            });
        }

        /// <summary>
        /// 統計情報の作成
        /// </summary>
        private void TokeiBuilder()
        {
            // データがまだない場合は何もしない
            if (TokeiData == null)
            {
                return;
            }

            // Items are kept only when their yyyyMM appears in span and their Type appears in
            // filters, so an empty selection in either dictionary shows nothing.
            int[] span = GetToggleIntFilter(TokeiSpan);
            int[] filters = GetToggleIntFilter(TokeiFilter, "事案種別");

            // 表示リストの作成
            AddressItems[] toukeiData = DisplayData = (from x in TokeiData
                                                      where span.Contains(int.Parse(x.SendAt.ToString("yyyyMM")))
                                                      && filters.Contains(x.Type)
                                                      select x).ToArray();

            // ピンを削除
            MapUtility.Clear(MapPins);

            // ピンを描画
            Parallel.ForEach(toukeiData, item =>
            {
                // Parallel.ForEach gives no order, so pins enter MapPins in no fixed order.
                MapPins.Enqueue(new Pin()
                {
                    Type = PinType.Place,
                    Label = item.Title,
                    Address = item.Body,
                    Position = new Position(item.Latitude, item.Longitude, 2000d),
                    Icon = BitmapDescriptorFactory.FromBundle(string.Format("ic_map_suspicious_person{0}", item.Type)),
                    ZIndex = 10,
                    Anchor = new Point(0.5f, 0.5f),
                    Group = MapUtility.ViewZoom,
                    Tag = null
                });
            });

            // 凡例の作成
            NarrowAreaLegend = new List<LegendViewItem>();
            // The narrow-area legend lists all four category entries, whether or not they are
            // switched on.
            foreach (var item in TokeiFilter)
            {
                NarrowAreaLegend.Add(new LegendViewItem()
                {
                    Label = item.Value.Name,
                    Icon = item.Value.Icon
                });
            }
            var cities = App.CityInfo.Where(x => x.Code > 100);
            var legend = Functions.MakeLegend(span.Count() * 7);
            // The legend scale grows with the number of selected months; for example, 3 months
            // gives MakeLegend(21).
            WideAreaLegend = BuildLegend(span.Count() * 7);

            Parallel.ForEach(cities, city =>
            {
                var areaCity = BaseMapView.AreaCities[city.Code.ToString()];

                // ConvAddressItems sets Count to 1, so cnt is the number of displayed statistics
                // items that fall in this city.
                int cnt = (from x in toukeiData
                           where x.PrefCityCode == city.Code
                           select x.Count).Sum();

                // Cities with no displayed items get no polygon.
                if (cnt > 0)
                {
                    foreach (var feature in areaCity)
                    {
                        // The fill colour comes from the legend step for cnt; the border colour
                        // and a width of 3 are the same for every city.
                        var newPolydons = MapUtility.ConvCoordinates2Polygons(feature.Geometry.Coordinates, city.Code.ToString(),
                            Functions.GetLegendColor(legend, cnt), Color.FromHex("#c23616"), 3, MapUtility.ViewReduction);
                        foreach (var newPolydon in newPolydons)
                        {
                            MapPolygons.Enqueue(newPolydon);
                        }
                    }
                }
            });

            return;
        }

        /// <summary>
        /// 詳細メールの作成
        /// </summary>
        private void MailBuilder()
        {
            // データがまだない場合は何もしない
            if (MailData == null)
            {
                return;
            }

            // 絞込みの配列を取得
            int[] span = GetToggleIntFilter(MailSpan);
            // The mail legend is scaled by the number of selected months only; the narrow and wide
            // legends are built the same way.
            var legend = Functions.MakeLegend(span.Count());
            NarrowAreaLegend = BuildLegend(span.Count());
            WideAreaLegend = BuildLegend(span.Count());

            // ピンを削除
            MapUtility.Clear(MapPins);

            // 表示リストの作成
            DisplayData = (from x in MailData
                           where span.Contains(int.Parse(x.SendAt.ToString("yyyyMM")))
                           select x).ToArray();


            // The pins were cleared above and the polygons earlier in Segment_ValueChanged;
            // drawing is left to MapUtility.MailBuilder, with Handle_Clicked_Address passed for
            // both callbacks.
            MapUtility.MailBuilder(MapPolygons, DisplayData, legend, Handle_Clicked_Address, Handle_Clicked_Address);
        }

        /// <summary>
        /// 表示期間選択ダイアログを表示
        /// </summary>
        /// <param name="callback"></param>
        public override void ShowSpan(EventHandler callback)
        {
            // 統計情報の場合は統計情報の期間リストを表示
            var data = Segment.SelectedSegment == 0 ? TokeiSpan : MailSpan;

            var p = new MapFilterPage("表示期間選択", data.Values.ToList(), MapFilterPage.Order.Descending, "");
            // Reset before the popup opens, so only a toggle made in this popup causes a redraw
            // when it closes.
            IsFilterChange = false;
            p.Toggled += (sender, e) =>
            {
                // Only a toggle raised by a Switch with a ClassId counts as a change.
                if(sender == null || ((Switch)sender).ClassId == null)
                {
                    return;
                }
                IsFilterChange = true;
            };
            p.Close += FilterPage_Close;
            // Multicast delegates run in the order they were added, so the redraw in
            // FilterPage_Close runs before the caller's callback.
            p.Close += callback;
            Page.Navigation.PushPopupAsync(p, false);
        }


        /// <summary>
        /// 事案種別選択ダイアログを表示
        /// </summary>
        /// <param name="callback">閉じたときに発動するイベントハンドラ</param>
        public override void ShowLegend(EventHandler callback)
        {

            // リストを作成
            var items = TokeiFilter.Values.ToList();

            // ポップアップの表示
            var p = new MapFilterPage("事案種別選択", items, MapFilterPage.Order.Ascending, "");
            IsFilterChange = false;
            p.Toggled += (sender, e) =>
            {
                if (sender == null || ((Switch)sender).ClassId == null)
                {
                    return;
                }
                IsFilterChange = true;
            };
            p.Close += FilterPage_Close;
            p.Close += callback;
            Page.Navigation.PushPopupAsync(p, false);
        }

        /// <summary>
        /// Pinが押下されたイベント
        /// </summary>
        private void PinClicked(object sender, PinClickedEventArgs e)
        {
            // Leaves the pin click unhandled, so the map keeps its default pin behaviour.
            e.Handled = false;
        }

        /// <summary>
        /// フィルタページが閉じられたら
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilterPage_Close(object sender, EventArgs e)
        {
            if (!IsFilterChange)
            {
                return;
            }
            // Redraws the current segment with the changed filters.
            Segment_ValueChanged(null, new SegmentSelectEventArgs()
            {
                NewValue = Segment.SelectedSegment
            });
        }

        /// <summary>
        /// カメラが停止したら
        /// </summary>
        protected override void CameraIdleFinish()
        {
            List<AddressItems> p;

            // The box search over DisplayData is used only in the statistics view at or above
            // AreaLimitZoomLevel (11.75); for example, at zoom 11 in the statistics view the list
            // comes from GetVisibleMailList.
            if (Segment.SelectedSegment == 0 && Map.CameraPosition.Zoom >= AreaLimitZoomLevel)
            {
                p = GetVisibleSuspiciousPerson();
            }
            else
            {
                p = GetVisibleMailList(DisplayData);
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                LayerSheetView.DataNotFound = p.Count == 0;
                // Updated on the main thread because the sheet view is a UI element; items are
                // listed newest SendAt first.
                LayerSheetView.BindingContext = (from x in p orderby x.SendAt descending select x);
            });
        }

        /// <summary>
        /// 画面内の前兆事案情報の取得
        /// </summary>
        /// <returns></returns>
        private List<AddressItems> GetVisibleSuspiciousPerson()
        {
            if (DisplayData == null)
            {
                return new List<AddressItems>();
            }

            var list = new List<AddressItems>();
            // The region's four corners need not form an upright rectangle, so the minimum and
            // maximum over all four give a box that encloses the visible area.
            double minLeft = Math.Min(Math.Min(Map.Region.NearLeft.Longitude, Map.Region.FarRight.Longitude), Math.Min(Map.Region.NearRight.Longitude, Map.Region.FarLeft.Longitude));
            double minBottom = Math.Min(Math.Min(Map.Region.NearLeft.Latitude, Map.Region.FarRight.Latitude), Math.Min(Map.Region.NearRight.Latitude, Map.Region.FarLeft.Latitude));
            double maxRight = Math.Max(Math.Max(Map.Region.NearLeft.Longitude, Map.Region.FarRight.Longitude), Math.Max(Map.Region.NearRight.Longitude, Map.Region.FarLeft.Longitude));
            double maxTop = Math.Max(Math.Max(Map.Region.NearLeft.Latitude, Map.Region.FarRight.Latitude), Math.Max(Map.Region.NearRight.Latitude, Map.Region.FarLeft.Latitude));

            foreach (var item in DisplayData)
            {
                // The bounds are inclusive, so an item exactly on an edge is listed.
                if (item.Longitude >= minLeft && item.Latitude >= minBottom && item.Longitude <= maxRight && item.Latitude <= maxTop)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// クリアしたら
        /// </summary>
        protected override void Clear()
        {
            Segment.IsVisible = false;
            MapUtility.RemoveMapElements(Map, MapPins, MapPolygons, null);
            // Removes the two handlers that Initialize attached.
            LayerSheetView.ItemTapped -= Handle_SheetView_ItemTapped;
            Map.PinClicked -= PinClicked;
            // Emptying the three dictionaries lets the next load's Add calls, including the fixed
            // category keys, run without key collisions.
            TokeiFilter.Clear();
            TokeiSpan.Clear();
            MailSpan.Clear();
        }
    }
}
