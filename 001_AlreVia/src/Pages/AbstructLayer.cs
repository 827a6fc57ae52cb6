/*
 * Base class for map layers that share one map view. Each layer keeps its own pins, polylines and
 * polygons in concurrent queues. Whenever the camera settles, it copies onto the map the items
 * that lie in the visible region and fit the current zoom mode, removes the rest, and then
 * refreshes the legend. ChangeMap resets the layer and subscribes to camera events before running
 * the subclass's Initialize. Dispose cancels that work, unsubscribes and clears. Subclasses supply
 * Initialize, LoadAndRefresh and Clear, and can add steps through CameraIdleFinish.
 */
using AlreVia.Items;
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Rg.Plugins.Popup.Extensions;
using System.Collections.Concurrent;

namespace AlreVia.Pages {
    public abstract class AbstructLayer : IDisposable, System.ComponentModel.INotifyPropertyChanged {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 表示エリア範囲のズームレベル
        /// </summary>
        protected double AreaLimitZoomLevel { set; get; } = 12;

        /// <summary>
        /// 描画範囲としてのズームレベル
        /// </summary>
        public int DrawLimitZoomLevel { protected set; get; } = 2;

        public Page Page { get; set; }

        /// <summary>
        /// Must be assigned before ChangeMap, OnCameraIdled or Dispose runs, because each of them
        /// dereferences it without a null check.
        /// </summary>
        public BaseMapView Map { get; set; }

        /// <summary>
        /// SetSegmentControl does nothing while this is null.
        /// </summary>
        public RelativeLayout Layout { get; set; }

        public bool IsTopPageMode { get; set; }
        public string LayerTitle { get; set; }
        /// <summary>
        /// ChangeMap resets this to empty. UpdateLegend adds it as a second line of the legend
        /// title only when it is not empty.
        /// </summary>
        public string LayerType { get; set; }

        /// <summary>
        /// ワイドエリア凡例情報
        /// </summary>
        public List<LegendViewItem> WideAreaLegend { get; set; }

        /// <summary>
        /// ナローエリア凡例情報
        /// </summary>
        public List<LegendViewItem> NarrowAreaLegend { get; set; }
        /// <summary>
        /// CheckZoomVisible sets this on every camera idle. While it is true, every pin is hidden
        /// and taken off the map.
        /// </summary>
        public bool GeometryHidden { get; protected set; } = false;
        /// <summary>
        /// Dispose sets this and ChangeMap clears it. Each edit to the map's collections in
        /// OnCameraIdled checks it, so a camera event that arrives after disposal leaves the map
        /// unchanged.
        /// </summary>
        public bool IsDisposed { get; protected set; } = false;

        /// <summary>
        /// Backing field. The setter raises PropertyChanged so that bound views show or hide the
        /// legend.
        /// </summary>
        private bool _HasLegend;

        /// <summary>
        /// 凡例表示の有無を表す
        /// </summary>
        public bool HasLegend {
            get => _HasLegend;
            protected set {
                _HasLegend = value;
                OnPropertyChanged("HasLegend");
            }
        }

        private bool _HasLayer;

        /// <summary>
        /// 解説ボタン表示の有無を表す
        /// </summary>
        public bool HasLayer {
            get => _HasLayer;
            protected set {
                _HasLayer = value;
                OnPropertyChanged("HasLayer");
            }
        }

        public string Description { get; set; }
        /// <summary>
        /// UpdateLegend writes the title here and returns without doing anything if this or
        /// LegendList is null.
        /// </summary>
        public Label LegendTitle { get; set; }
        public StackLayout LegendList { get; set; }

        public AlreVia.Views.BottomSheetView SheetView { get; protected set; }

        /// <summary>
        /// Map.Pins
        /// </summary>
        public ConcurrentQueue<Pin> MapPins { get; protected set; } = new ConcurrentQueue<Pin>();

        /// <summary>
        /// Map.Polygons
        /// </summary>
        public ConcurrentQueue<Polygon> MapPolygons { get; protected set; } = new ConcurrentQueue<Polygon>();

        /// <summary>
        /// Map.Polylines
        /// </summary>
        public ConcurrentQueue<Polyline> MapPolylines { get; protected set; } = new ConcurrentQueue<Polyline>();

        /// <summary>
        /// 検索キャンセルトークン
        /// </summary>
        public CancellationTokenSource Cts { get; protected set; }

        /// <summary>
        /// 地図レイヤのフィルタ
        /// </summary>
        protected Dictionary<string, MapFilterItems> MapToggleItems = new Dictionary<string, MapFilterItems>();

        /// <summary>
        /// 切り替え期間の開始時点
        /// </summary>
        protected DateTime MapLimitTime;

        /// <summary>
        /// Sets the start of the period to January 1 of the year before the current one. If the
        /// current year is Y, MapLimitTime becomes 1/1/(Y−1) at midnight.
        /// </summary>
        public AbstructLayer() {
            int year = (DateTime.Now.Year - 1);
            MapLimitTime = new DateTime(year, 1, 1);
        }

        /// <summary>
        /// マップ情報を変更する
        /// </summary>
        public void ChangeMap() {
            // Clear runs first so the subclass drops its old geometry before the legends are
            // reset. Removing the handler and then adding it again keeps exactly one subscription,
            // however often ChangeMap is called.
            Clear();
            LayerType = "";
            WideAreaLegend = null;
            NarrowAreaLegend = null;
            Map.CameraIdled -= OnCameraIdled;
            Map.CameraIdled += OnCameraIdled;
            // Cts holds the token source only while Initialize runs and is set back to null in
            // finally, so Dispose can cancel it only during that window.
            Cts = new CancellationTokenSource();
            // 初期化を実施
            try {
                IsDisposed = false;
                // IsDisposed is reset before Initialize so a re-initialized layer edits the map
                // again. Any exception from Initialize is swallowed, which leaves the layer with
                // whatever it had loaded.
                Initialize(Cts.Token);
            } catch (Exception) {
                // 初期化でエラーがあった場合
            } finally {
                Cts = null;
            }
        }

        /// <summary>
        /// マップを最新の情報に更新する
        /// </summary>
        public async Task<bool> RefreshMap() {
            // Returns the subclass result unchanged: true when processing finished, false while it
            // is still in progress.
            return await LoadAndRefresh();
        }

        /// <summary>
        /// カメラIdle処理を実施して表示を更新する
        /// </summary>
        public void CameraIdleRefresh() => OnCameraIdled(null, null);
        /// <summary>
        /// Returns at once without a map region, because the visible bounding box below is built
        /// from its four corners.
        /// </summary>
        protected virtual void OnCameraIdled(object sender, CameraIdledEventArgs e) {
            if (Map.Region == null) {
                return;
            }
            // e is null when called through CameraIdleRefresh or OnMarkerRefresh, so the map's
            // current camera is used instead.
            CameraPosition location = (e == null ? Map.CameraPosition : e.Position);
            // Zoom below AreaLimitZoomLevel (12) selects the reduced-view group, and anything else
            // selects the zoomed group. For example, zoom 10 gives ViewReduction and zoom 14 gives
            // ViewZoom.
            var mode = (location.Zoom < AreaLimitZoomLevel) ? MapUtility.ViewReduction : MapUtility.ViewZoom;
            // Takes the min and max over all four corners, so a rotated or tilted camera still
            // gives an enclosing box. For example, corner longitudes 139.5, 139.7, 139.6 and 139.8
            // give left 139.5 and right 139.8.
            var left = Math.Min(Math.Min(Map.Region.NearLeft.Longitude, Map.Region.FarRight.Longitude), Math.Min(Map.Region.NearRight.Longitude, Map.Region.FarLeft.Longitude));
            var bottom = Math.Min(Math.Min(Map.Region.NearLeft.Latitude, Map.Region.FarRight.Latitude), Math.Min(Map.Region.NearRight.Latitude, Map.Region.FarLeft.Latitude));
            var right = Math.Max(Math.Max(Map.Region.NearLeft.Longitude, Map.Region.FarRight.Longitude), Math.Max(Map.Region.NearRight.Longitude, Map.Region.FarLeft.Longitude));
            var top = Math.Max(Math.Max(Map.Region.NearLeft.Latitude, Map.Region.FarRight.Latitude), Math.Max(Map.Region.NearRight.Latitude, Map.Region.FarLeft.Latitude));

            // zoomvisible
            CheckZoomVisible(location);

            // 点系オブジェクト
            foreach (var pin in MapPins) {
                // 地図画面内にいるかどうか
                if (GeometryHidden == false && pin.IsToggled) {
                    // A pin counts only when it has no group, matches the mode, or is ViewUnlimit.
                    // Its visibility is then whether its position lies inside the box.
                    if (string.IsNullOrEmpty(pin.Group) || pin.Group.Equals(mode) || pin.Group.Equals(MapUtility.ViewUnlimit)) {
                        pin.IsVisible = (pin.Position.Longitude >= left && pin.Position.Latitude >= bottom && pin.Position.Longitude <= right && pin.Position.Latitude <= top);
                        // Only visible pins are added, and Contains prevents adding one twice. A
                        // pin that leaves the box is set invisible but stays in Map.Pins, because
                        // of the continue below.
                        if (IsDisposed == false && pin.IsVisible && (!Map.Pins.Contains(pin))) {
                            Map.Pins.Add(pin);
                        }
                        continue;
                    }
                }
                // Reached when geometry is hidden, the pin is toggled off, or its group does not
                // fit the mode. The pin is hidden and removed from the map.
                pin.IsVisible = false;
                if (IsDisposed == false && Map.Pins.Contains(pin)) {
                    Map.Pins.Remove(pin);
                }
            }
            // 線オブジェクト
            if (MapPolylines.Count > 0) {
                // Keeps a polyline if any vertex longitude lies between the NearLeft and FarRight
                // longitudes and any vertex latitude lies between theirs. The two tests are
                // independent, so they can be met by different vertices.
                var polies = MapPolylines.ToArray()
                    .Where((q) => q.Positions.Select(p => p.Longitude).Any((lon) => lon >= Map.Region.NearLeft.Longitude && lon <= Map.Region.FarRight.Longitude))
                    .Where((q) => q.Positions.Select(p => p.Latitude).Any((lat) => lat >= Map.Region.NearLeft.Latitude && lat <= Map.Region.FarRight.Latitude))
                    .ToArray();

                // 地図上にすでにあるリスト
                List<string> stationPolyineId = polies.Select((t) => t.Key).ToList();
                // The map and the in-view set are compared by Key. In-view lines missing from the
                // map are added, and lines on the map whose key is no longer in view are removed.
                List<string> currentPolyineId = Map.Polylines.Select((t) => t.Key).ToList();

                // 新規に追加
                List<Polyline> addPolys = polies.Where((t) => (!currentPolyineId.Contains(t.Key))).ToList();
                // Both lists are built with ToList before any edit, so Map.Polylines is not
                // modified while it is being enumerated.
                List<Polyline> removePolys = Map.Polylines.Where((t) => (!stationPolyineId.Contains(t.Key))).ToList();

                foreach (var newpoly in addPolys) {
                    if(IsDisposed == false) {
                        Map.Polylines.Add(newpoly);
                    }
                }
                foreach (var oldpoly in removePolys) {
                    if (IsDisposed == false) {
                        Map.Polylines.Remove(oldpoly);
                    }
                }
            }
            // 面オブジェクト
            if (MapPolygons.Count > 0) {
                // Polygons are filtered against the same two corners as the polylines.
                var glons = MapPolygons.ToArray()
                    .Where((q) => q.Positions.Select(p => p.Longitude).Any((lon) => lon >= Map.Region.NearLeft.Longitude && lon <= Map.Region.FarRight.Longitude))
                    .Where((q) => q.Positions.Select(p => p.Latitude).Any((lat) => lat >= Map.Region.NearLeft.Latitude && lat <= Map.Region.FarRight.Latitude))
                    .ToArray();
                // 地図上にすでにあるリスト
                List<string> stationPolygonId = glons.Select((t) => t.Key).ToList();
                List<string> currentPolygonId = Map.Polygons.Select((t) => t.Key).ToList();

                // 新規に追加
                List<Polygon> addPolys = glons.Where((t) => (!currentPolygonId.Contains(t.Key))).ToList();
                List<Polygon> removePolys = Map.Polygons.Where((t) => (!stationPolygonId.Contains(t.Key))).ToList();
                foreach (var newpoly in addPolys) {
                    if(IsDisposed == false && String.IsNullOrEmpty(mode) || newpoly.Group.Equals(mode) || newpoly.Group.Equals(MapUtility.ViewUnlimit)) {
                        Map.Polygons.Add(newpoly);
                    }
                }
                foreach (var oldpoly in removePolys) {
                    if (IsDisposed == false) {
                        Map.Polygons.Remove(oldpoly);
                    }
                }

                // Second pass: when a mode is set, this drops polygons already on the map whose
                // group is neither the mode nor ViewUnlimit. They are collected first so
                // Map.Polygons is not changed while it is iterated.
                List<Polygon> polys = new List<Polygon>();
                foreach (var item in Map.Polygons) {
                    if(IsDisposed == false && (String.IsNullOrEmpty(mode) == false && (item.Group.Equals(mode) == false && item.Group.Equals(MapUtility.ViewUnlimit) == false))) {
                        polys.Add(item);
                    }
                }
                foreach (var item in polys) {
                    if (IsDisposed == false) {
                        Map.Polygons.Remove(item);
                    }
                }
            }

            // 最後に実行
            if (IsDisposed == false) {
                // 後処理
                CameraIdleFinish();
                // Runs the subclass hook, then picks the wide or narrow legend using the same zoom
                // threshold as the mode.
                UpdateLegend((location.Zoom < AreaLimitZoomLevel));
            }
        }

        /// <summary>
        /// Collects items whose GeoMath.GetDistance from the given point is under 25, then passes
        /// them to the handler as the sender with null event args. The handler must cast the
        /// sender, and gets an empty array when nothing is near.
        /// </summary>
        protected void FindNearlyData(AddressItems[] displayData, double latitude, double longitude, System.EventHandler eventHandler) {
            List<AddressItems> items = new List<AddressItems>();
            foreach (var item in displayData) {
                if (GeoMath.GetDistance(latitude, longitude, item.Latitude, item.Longitude, 0) < 25f) {
                    items.Add(item);
                }
            }
            // 表示
            if (eventHandler != null) {
                eventHandler.Invoke(items.ToArray(), null);
            }
        }

        /// <summary>
        /// 切り替え表示を実施される
        /// </summary>
        protected void SetSegmentControl(SegmentedControl segment, double marginTop = 0d, double width = 220) {
            if (Layout == null) {
                return;
            }
            // Androidの場合
            if (Device.RuntimePlatform.Equals("Android")) {
                var space = new BoxView() { BackgroundColor = Color.White, };
                Layout.Children.Add(
                    space,
                    Constraint.RelativeToParent((parent) => {
                        // Centers the control horizontally. For example, a parent width of 400 and
                        // a width of 220 give x = 90.
                        return ((parent.Width / 2) - (width / 2));
                    }),
                    Constraint.Constant(10 + marginTop),
                    Constraint.Constant(width),
                    null
                );
            }
            Layout.Children.Add(
                segment,
                Constraint.RelativeToParent((parent) => {
                    return ((parent.Width / 2) - (width / 2));
                }),
                Constraint.Constant(10 + marginTop),
                Constraint.Constant(width),
                null
            );
            segment.IsVisible = true;
        }

        /// <summary>
        /// Empty by default. It is called at the end of every camera idle unless the layer is
        /// disposed.
        /// </summary>
        protected virtual void CameraIdleFinish() {

        }

        /// <summary>
        /// フィルタチェンジイベント
        /// </summary>
        protected void OnMarkerRefresh(object sender, EventArgs e) {
            // Copies each filter's IsToggled onto the pins whose Group equals that filter's key.
            // Pins with no matching key keep their current value. The camera idle pass then runs
            // so the map updates at once.
            foreach (var toggleItem in MapToggleItems) {
                // 使用可能ピンに対して更新
                foreach (var pin in MapPins.Where((x) => string.Equals(x.Group, toggleItem.Key))) {
                    pin.IsToggled = toggleItem.Value.IsToggled;
                }
            }
            OnCameraIdled(null, null);
        }

        /// <summary>
        /// チェックズームレベル
        /// </summary>
        private void CheckZoomVisible(CameraPosition cameraPosition) {
            // At zoom at or below DrawLimitZoomLevel (2), geometry is hidden only if some filter
            // is toggled. Otherwise GeometryHidden keeps its earlier value, and any higher zoom
            // clears it. The change is announced on every call.
            if (Map != null && cameraPosition.Zoom <= DrawLimitZoomLevel) {

                if (MapToggleItems != null) {
                    // フィルターされていたら
                    if (MapToggleItems.Where((x) => x.Value.IsToggled).Count() > 0) {
                        // 非表示
                        GeometryHidden = true;
                    }
                }

            } else {
                GeometryHidden = false;
            }
            OnPropertyChanged("GeometryHidden");
        }

        /// <summary>
        /// シートビュウをタップしたとき
        /// </summary>
        protected void Handle_SheetView_ItemTapped(object sender, ItemTappedEventArgs e) {
            // With nonzero coordinates the camera moves to that point at zoom 16. Otherwise it
            // fits the bounds of the AddressCode, or of the CityCode when there is no AddressCode,
            // with padding 40, and it does not move when no bounds are found.
            if (e.Item is AddressItems) {
                AddressItems data = e.Item as AddressItems;
                if (data.Latitude != 0 && data.Longitude != 0) {
                    Map.MoveCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(data.Latitude, data.Longitude, 2000, false), 16, 0)));
                } else {
                    Bounds bounds = data?.AddressCode != null ? MapUtility.GetAddressBounds(data?.AddressCode) : MapUtility.GetCityBounds(data.CityCode);
                    if (bounds != null) {
                        Map.MoveCamera(CameraUpdateFactory.NewBounds(bounds, 40));
                    }
                }
            }
        }

        /// <summary>
        /// ポリゴンクリック→詳細リストを表示する
        /// </summary>
        protected void Handle_Clicked_Address(object sender, EventArgs e) {
            // Opens a popup bound to the polygon's AddressItems array. The push is not awaited.
            if (sender is Polygon addpoly) {
                if (addpoly.Tag is AddressItems[] addItems) {
                    var map = new MapMailDialogPage(false) {
                        BindingContext = addItems
                    };
                    Application.Current.MainPage.Navigation.PushPopupAsync(map, false);
                }
            }
        }

        /// <summary>
        /// フィルターから取得対象のタイプを返す
        /// </summary>
        protected int[] GetToggleIntFilter(Dictionary<string, MapFilterItems> filter) {
            // Joins the int[] tags of the toggled filters in dictionary order and keeps
            // duplicates. For example, toggled tags {1,2} and {5} give {1,2,5}.
            var items = (from x in filter where x.Value.IsToggled == true select x.Value.Tag as int[]).ToList();
            var types = new List<int>();
            foreach (var item in items) {
                types.AddRange(item);
            }
            return types.ToArray();
        }

        /// <summary>
        /// Same as above, but only for toggled filters whose Group equals groupName.
        /// </summary>
        protected int[] GetToggleIntFilter(Dictionary<string, MapFilterItems> filter, string groupName) {
            var items = (from x in filter where x.Value.IsToggled == true && x.Value.Group == groupName select x.Value.Tag as int[]).ToList();
            var types = new List<int>();
            foreach (var item in items) {
                types.AddRange(item);
            }
            return types.ToArray();
        }

        /// <summary>
        /// リソース解放
        /// </summary>
        public void Dispose() {
            // Cancels a running Initialize if one is in progress, unsubscribes from camera events
            // and lets the subclass clear its items. ChangeMap can bring the layer back
            // afterwards.
            if (Cts != null) {
                Cts.Cancel();
            }
            Map.CameraIdled -= OnCameraIdled;
            Clear();
            IsDisposed = true;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="token"></param>
        protected abstract void Initialize(CancellationToken token);
        /// <summary>
        /// ロードと更新
        /// </summary>
        /// <returns>true:処理済み false:処理中</returns>
        protected abstract Task<bool> LoadAndRefresh();
        /// <summary>
        /// Called by both ChangeMap and Dispose to drop the subclass's loaded data.
        /// </summary>
        protected abstract void Clear();

        /// <summary>
        /// LoadAndRefresh を UI スレッド外で実行する。例外で終わった読み込みは通信エラーを表示し、ロード表示を終える
        /// </summary>
        protected void LoadInBackground() {
            // Fire-and-forget. The continuation runs only when LoadAndRefresh faults. Reading
            // t.Exception marks the fault as observed, and the continuation then shows the network
            // error and ends the loading display when Page is a BaseMapPage.
            _ = Task.Run(LoadAndRefresh).ContinueWith(t => {
                _ = t.Exception;
                Functions.ModalErrorMessage(null, Localization.Translate.Value("NetworkError"), Localization.Translate.Value("LoadingNetworkError"));
                (Page as BaseMapPage)?.FinishLoading();
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// 地図上に表示中の区域に該当する AddressItems を取得する
        /// </summary>
        protected List<AddressItems> GetVisibleMailList(AddressItems[] mailItems) {
            // Distances are measured from the camera target to each polygon's center.
            var lat = Map.CameraPosition.Target.Latitude; // 地図の中心
            var lon = Map.CameraPosition.Target.Longitude; // 地図の中心

            List<AddressItems> changedMailItems = new List<AddressItems>();
            foreach (var polygon in Map.Polygons) {
                // 住所単位
                int cityCode;
                var point = polygon.Center;
                // A numeric key is treated as a city code. All mail items of that city are added
                // newest first, once per city because of the count check. Otherwise the polygon's
                // own AddressItems tag is added directly. Both paths overwrite Distance and Bounds
                // on the shared item objects.
                if (int.TryParse(polygon.Key.ToString(), out cityCode)) {
                    int count = changedMailItems.Where((x) => x.CityCode == cityCode).Count();
                    if (count == 0) {
                        var convMailItems = mailItems.Where((x) => x.CityCode == cityCode).OrderByDescending((x) => x.SendAt).ToArray();
                        if (convMailItems != null) {
                            foreach (var item in convMailItems) {
                                item.Distance = GeoMath.GetDistance(lat, lon, point.Latitude, point.Longitude, 0);
                                item.Bounds = polygon.Bounds;
                                changedMailItems.Add(item);
                            }
                        }
                    }
                } else if (polygon.Tag is AddressItems[]) {
                    var item = polygon.Tag as AddressItems[];
                    foreach (var t in item) {
                        t.Distance = GeoMath.GetDistance(lat, lon, point.Latitude, point.Longitude, 0);
                        t.Bounds = polygon.Bounds;
                        changedMailItems.Add(t);
                    }
                }
            }
            return changedMailItems;
        }

        /// <summary>
        /// IncidentMailItem オブジェクトを AddressItems オブジェクトに変換する
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected AddressItems ConvMailItems(IncidentMailItem item) {
            // Copies the mail fields and offsets CityCode by Constants.TOKYO_CODE. A null Name
            // becomes an empty title, and Count starts at 1 with the source kept in Tag.
            return new AddressItems() {
                Type = item.CategoryCode,
                CityCode = item.CityCode + Constants.TOKYO_CODE,
                AddressCode = item.AddressCode,
                SendAt = item.Registration, // 送信日時
                Title = item.Name ?? "", // 見出し
                Body = item.Body, // 本文
                Longitude = item.Lng, // 経度
                Latitude = item.Lat, // 緯度
                Logo = item.Logo,
                LogoBackColor = item.NewCrimeColor, // 地色
                Count = 1, // 該当量
                Tag = item
            };
        }

        /// <summary>
        /// 凡例の表示を更新する
        /// </summary>
        protected void UpdateLegend(bool isWideArea) {
            // Returns without doing anything unless both legend views exist. The title is
            // LayerTitle, plus LayerType on a new line when LayerType is set.
            if (LegendTitle == null || LegendList == null) {
                return;
            }
            var legendTitle = "";
            if (string.IsNullOrEmpty(this.LayerType)) {
                legendTitle = this.LayerTitle;
            } else {
                legendTitle = this.LayerTitle + Environment.NewLine + this.LayerType;
            }
            List<LegendViewItem> legendItem;
            // The current source is compared by reference, so the bindable layout is only rebuilt
            // when the chosen legend list actually changes on a camera idle.
            var current = LegendList.GetValue(BindableLayout.ItemsSourceProperty) as List<LegendViewItem>;
            if (isWideArea) {
                legendItem = this.WideAreaLegend;
            } else {
                legendItem = this.NarrowAreaLegend;
            }
            if (legendTitle != LegendTitle.Text) {
                LegendTitle.Text = legendTitle;
            }
            if (legendItem != current) {
                LegendList.SetValue(BindableLayout.ItemsSourceProperty, legendItem);
            }
        }

        /// <summary>
        /// 凡例情報を生成する
        /// </summary>
        /// <param name="months">ひと月あたりの件数</param>
        protected List<LegendViewItem> BuildLegend(int months) {
            // The five entries are colored by index, from 0 for the lowest range to 4 for the
            // highest.
            Dictionary<int, string> black = new Dictionary<int, string>() {
                { 0, "#80ffcc00" },
                { 1, "#80ff9900" },
                { 2, "#80ff6600" },
                { 3, "#80ff3300" },
                { 4, "#80ff0000" },
            };

            // Appends the range mark to each label, except when months is 1.
            string rangeChar = "～";
            if (months == 1) {
                rangeChar = "";
            }

            var items = new List<LegendViewItem>();
            // months 0 gives one entry. Otherwise there are five thresholds, months·(i−1)+1. For
            // example, months 3 gives 1, 4, 7, 10 and 13 件～, and months 1 gives 1 to 5 件 with no
            // mark.
            if (months == 0) {
                items.Add(new LegendViewItem() {
                    Label = "1件" + rangeChar,
                    Color = Color.FromHex(black[0]),
                });
            } else {
                for (int i = 1; i <= 5; i++) {
                    items.Add(new LegendViewItem() {
                        Label = ((months * (i - 1)) + 1).ToString() + "件" + rangeChar,
                        Color = Color.FromHex(black[(i - 1)]),
                    });
                }
            }
            return items;
        }

        /// <summary>
        /// Raises PropertyChanged for the given name, and does nothing when there are no
        /// subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 凡例アイテム
        /// </summary>
        public class LegendViewItem {
            public string Icon { set; get; }
            public string Label { set; get; }
            public Color Color { set; get; } = Color.Transparent;
            /// <summary>
            /// Computed from Icon and raises no change notification, so bindings read it only when
            /// the item is bound.
            /// </summary>
            public bool IsIconVisible {
                get {
                    return !string.IsNullOrEmpty(Icon);
                }
            }
        }

        /// <summary>
        /// 期間表示
        /// </summary>
        public virtual void ShowSpan(EventHandler callback) { }
        /// <summary>
        /// 凡例表示
        /// </summary>
        public virtual void ShowLegend(EventHandler callback) { }

        /// <summary>
        /// テーブル表示
        /// </summary>
        public virtual void ShowTable() { }
    }
}
