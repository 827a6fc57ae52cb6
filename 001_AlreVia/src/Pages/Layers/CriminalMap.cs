/*
 * Loads crime statistics from a tab-separated file and incident mail from a JSON file, and draws
 * them as a switchable map layer. The first segment shows the statistics, and the second shows the
 * mail incidents. LoadAndRefresh fetches both sources and fills the month and crime-type filter
 * dictionaries. It then calls Segment_ValueChanged, which clears the map and runs TokeiBuilder or
 * MailBuilder to queue pins and polygons. The filter popups only trigger a rebuild when a switch
 * changed. CameraIdleFinish then fills the bottom sheet from DisplayData or from the drawn map
 * elements.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Threading;
using AlreVia.Http;
using AlreVia.Items;
using System.Collections.Generic;
using AlreVia.Localization;
using AlreVia.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.Xaml;
using System.Linq;

namespace AlreVia.Pages.Layers
{
    public class CriminalMap : AbstructLayer
    {
        /// <summary>
        /// Month filters for the statistics segment, keyed by the month as a yyyyMM string.
        /// </summary>
        private Dictionary<string, MapFilterItems> TokeiSpan = new Dictionary<string, MapFilterItems>();
        /// <summary>
        /// Month filters for the mail segment, keyed the same way as TokeiSpan.
        /// </summary>
        private Dictionary<string, MapFilterItems> MailSpan = new Dictionary<string, MapFilterItems>();
        /// <summary>
        /// Crime-type filters keyed "1", "2" and so on, in the order of CrimeNames, and filled
        /// while the statistics header line is parsed.
        /// </summary>
        private Dictionary<string, MapFilterItems> TokeiFilter = new Dictionary<string, MapFilterItems>();

        private AddressItems[] TokeiData = null;
        private AddressItems[] MailData = null;
        /// <summary>
        /// The subset of statistics or mail items that passed the current filters, read again on
        /// each camera idle.
        /// </summary>
        private AddressItems[] DisplayData = null;
        /// <summary>
        /// Set by a filter popup's Toggled handler and read on close, so closing a popup without
        /// changes skips the costly rebuild.
        /// </summary>
        private bool IsFilterChange = false;
        private SegmentedControl Segment = new SegmentedControl();
        private Dictionary<int, string> CrimeNames = new Dictionary<int, string>()
        {
            { 1, "侵入窃盗" },
            { 2, "車上ねらい" },
            { 3, "自動車盗" },
            { 4, "オートバイ盗" },
            { 5, "自転車盗" },
            { 6, "万引き" },
            { 7, "特殊詐欺" },
            { 8, "路上強盗" },
            { 9, "ひったくり" },
            { 10, "置引き" },
            { 11, "部品ねらい" },
            { 99, "その他" }
        };

        private BaseMapPage MapPage { get { return (BaseMapPage)Page; } }
        private CriminalSheetView LayerSheetView { get { return (CriminalSheetView)SheetView; } }

        public CriminalMap() : base()
        {
            HasLegend = true;
            SheetView = new CriminalSheetView();
            // Index 0 is the statistics view and index 1 is the mail view; every other method
            // branches on these indices.
            Segment.Children = new SegmentedControlOption[]
            {
                new SegmentedControlOption { Text = "統計情報" },
                new SegmentedControlOption { Text = Device.RuntimePlatform.Equals("Android") ? "メール" : "メールけいしちょう" },
            };
            Segment.FontSize = 11;
            Segment.OnSegmentSelected += Segment_ValueChanged;
            // Fires the handler before any data exists, so Segment_ValueChanged returns at its
            // null check.
            Segment.SelectedSegment = 0;
        }

        protected override void Initialize(CancellationToken token)
        {
            Map.MinZoom = 8;
            Map.MaxZoom = 16.5f;
            AreaLimitZoomLevel = 11.75f;
            LayerTitle = "犯罪情報";
            // Removing before adding keeps a single subscription when Initialize runs more than
            // once.
            Map.PinClicked -= PinClicked;
            Map.PinClicked += PinClicked;

            SetSegmentControl(Segment, 0, 220);
            LayerSheetView.ItemTapped += Handle_SheetView_ItemTapped;
            LoadInBackground();
        }

        protected override async Task<bool> LoadAndRefresh()
        {
            MapPage?.StartLoading();

            Task<string> tokeiResult = WebRequest.GetAsync(WebRequest.GetUrl("map/pd/keihohan/app_ja.tsv", false));
            Task<string> mailResult = WebRequest.GetAsync(WebRequest.GetUrl("json/incident/full_4.json", false));
            // Both downloads run at once, and parsing starts only after both complete.
            await Task.WhenAll(tokeiResult, mailResult);

            var w = "";
            // Lines are split on the platform newline, and stray CR or LF characters are stripped
            // per line below, so either line ending parses.
            var tokei = tokeiResult.Result.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            var aic = new List<AddressItems>();
            foreach (var t in tokei)
            {
                if (string.IsNullOrEmpty(t)) continue;
                var cols = t.Replace("\r", "").Replace("\n", "").Split('\t');
                // A single-column line is a header whose end date sets w, the default month. Rows
                // with seven or more columns are data, and other lines are skipped.
                if (cols.Length == 1)
                {
                    var r = Regex.Match(cols[0], @"～(\d{4})年0?(\d{1,2})月0?(\d{1,2})日");
                    // For example, a header containing "～2023年4月30日" gives w = "202304".
                    w = r.Groups[1].Value + r.Groups[2].Value.PadLeft(2, '0');
                    var _ = new DateTime(int.Parse(r.Groups[1].Value), int.Parse(r.Groups[2].Value), 1);
                    // The crime-type filters are added here, once per header line, and all start
                    // enabled.
                    foreach (var c in CrimeNames) TokeiFilter.Add((TokeiFilter.Count + 1).ToString(), new MapFilterItems(c.Key, c.Value, "事案種別", string.Format("ic_map_criminal{0}", c.Key), true, new int[] { c.Key }));
                }
                else if (cols.Length >= 7)
                {
                    // Columns: 0 is the area code, 1 longitude, 2 latitude, 3 crime type, 4 and 5
                    // the start and end months as yyyyMM, and 6 the count. The city code is the
                    // three characters at index 2 of the area code.
                    var code = cols[0];
                    var longitude = Double.Parse(cols[1]);
                    var latitude = Double.Parse(cols[2]);
                    var cc = int.Parse(cols[0].Substring(2, 3));
                    var type = int.Parse(cols[3]);
                    var s = DateTime.ParseExact(cols[4], "yyyyMM", null);
                    var e = DateTime.ParseExact(cols[5], "yyyyMM", null);
                    var c = int.Parse(cols[6]);
                    // Expands the row into one item per month from s to e inclusive, each carrying
                    // the full count c. For example, 202301 to 202303 yields three items.
                    DateTime cur = s; int i = 1;
                    while (cur <= e)
                    {
                        // Months in the future or before MapLimitTime are dropped and get no
                        // filter entry.
                        if (cur <= DateTime.Now && cur >= MapLimitTime)
                        {
                            int sinfo = int.Parse(cur.ToString("yyyyMM"));

                            // Only the month equal to the header's end month starts selected.
                            if (!TokeiSpan.ContainsKey(sinfo.ToString())) TokeiSpan.Add(sinfo.ToString(), new MapFilterItems(sinfo, cur, sinfo.ToString() == w, new int[] { sinfo }));
                            aic.Add(ConvAddressItems(cur, type, code, cc, CrimeNames[type], c, latitude, longitude));
                        }
                        // Each month is computed from s plus i months, not by stepping cur
                        // forward.
                        cur = s.AddMonths(i); i++;
                    }
                }
            }

            var aim = new List<AddressItems>();
            if (WebRequest.DeserializeObject(mailResult.Result, out List<IncidentMailItem> items))
            {
                foreach (var i in items)
                {
                    // Mail older than MapLimitTime is ignored.
                    if (i.Registration < MapLimitTime) continue;
                    var sinfo = i.Registration.ToString("yyyyMM");
                    // A mail month starts selected when it is the previous month or later. For
                    // example, in May 2024, 202404 and 202405 are on and 202403 is off.
                    if (!MailSpan.ContainsKey(sinfo)) MailSpan.Add(sinfo, new MapFilterItems(int.Parse(sinfo), i.Registration, int.Parse(sinfo) >= int.Parse(DateTime.Now.AddMonths(-1).ToString("yyyyMM")), new int[] { int.Parse(sinfo) }));

                    aim.Add(ConvMailItems(i));
                }
            }

            // An empty result from either source fails the whole load, even if the other source
            // succeeded.
            if (aic.Count == 0 || aim.Count == 0)
            {
                Functions.ModalErrorMessage(null, Translate.Value("NetworkError"), Translate.Value("LoadingNetworkError"));
                MapPage?.FinishLoading();
                return false;
            }
            else
            {
                // Both arrays must be set before the call below, because Segment_ValueChanged
                // returns early while either is null; that call also ends the loading indicator.
                TokeiData = aic.ToArray();
                MailData = aim.ToArray();
                Segment_ValueChanged(null, new SegmentSelectEventArgs { NewValue = Segment.SelectedSegment });
                return true;
            }
        }

        /// <summary>
        /// Fills an AddressItems record for one month of one statistics row.
        /// </summary>
        private AddressItems ConvAddressItems(DateTime curYM, int type, string addressCode, int cityCode, string crimeName, int count, double latitude = 0, double longitude = 0)
        {
            // App.CityInfo stores codes offset by Constants.TOKYO_CODE, so the three-digit city
            // code is shifted before matching. The name is null when there is no match.
            var cityName = App.CityInfo.Where(x => x.Code == cityCode + Constants.TOKYO_CODE).Select(x => x.Name).FirstOrDefault();
            // The area name for the full code is preferred, with the city name as the fallback.
            var crimeTitle = BaseMapView.AreaNames.ContainsKey(addressCode) ? BaseMapView.AreaNames[addressCode] : cityName;
            return new AddressItems
            {
                Type = type,
                CityCode = cityCode,
                SendAt = curYM,
                AddressCode = addressCode,
                Title = string.Format("犯罪(統計情報)"),
                Body = string.Format("{0}で{1}が{2}件発生しました。", crimeTitle, crimeName, count),
                Longitude = longitude,
                Latitude = latitude,
                Logo = cityName,
                LogoBackColor = Color.FromHex("#E61E3A"),
                Count = count,
                Tag = crimeName
            };
        }

        /// <summary>
        /// Shared rebuild entry for segment taps, load completion and filter-popup closes. It
        /// clears the drawn elements, rebuilds the chosen view, and then refreshes the sheet via
        /// OnCameraIdled.
        /// </summary>
        private async void Segment_ValueChanged(object sender, SegmentSelectEventArgs e)
        {
            // Nothing is drawn until both sources have loaded.
            if (TokeiData == null || MailData == null) return;

            LayerType = Segment.Children[e.NewValue].Text;
            MapPage?.StartLoading();
            await Task.Delay(150);
            MapUtility.RemoveMapElements(Map, MapPins, MapPolygons);
            if (e.NewValue == 0)
            {
                HasLegend = true;
                TokeiBuilder();
            }
            else
            {
                HasLegend = false;
                MailBuilder();
            }
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { OnCameraIdled(null, null); MapPage?.FinishLoading(); });
        }

        /// <summary>
        /// Filters statistics by selected month and type. Road robbery (8) and snatch theft (9)
        /// become point pins, and the other types are summed into area and city polygons.
        /// </summary>
        private void TokeiBuilder()
        {
            if (TokeiData == null) return;
            int[] span = GetToggleIntFilter(TokeiSpan);
            var filters = GetToggleIntFilter(TokeiFilter, "事案種別");
            // A SendAt month is reformatted to yyyyMM, so it compares with the integer month keys.
            var toukeiData = DisplayData = TokeiData.Where(x => span.Contains(int.Parse(x.SendAt.ToString("yyyyMM"))) && filters.Contains(x.Type)).ToArray();

            MapUtility.Clear(MapPins);

            Parallel.ForEach(toukeiData.Where(x => x.Type == 8 || x.Type == 9).ToArray(), (item) =>
            {
                MapPins.Enqueue(new Pin
                {
                    Type = PinType.Place,
                    Label = item.Title,
                    Address = item.Body,
                    Position = new Position(item.Latitude, item.Longitude, 2000),
                    Icon = BitmapDescriptorFactory.FromBundle(string.Format("ic_map_criminal{0}", item.Type)),
                    ZIndex = 10,
                    Anchor = new Point(0.5, 0.5),
                    Group = MapUtility.ViewZoom,
                    Tag = item
                });
            });

            var ndata = toukeiData.Where(x => x.Type != 8 && x.Type != 9).ToArray();
            // The legend scales with the number of selected months. With three months,
            // MakeLegend(3) and BuildLegend(3) are used.
            var lareaLegend = Functions.MakeLegend(span.Count());
            NarrowAreaLegend = BuildLegend(span.Count());
            NarrowAreaLegend.Add(new LegendViewItem { Label = "路上強盗", Icon = "ic_map_criminal8" });
            NarrowAreaLegend.Add(new LegendViewItem { Label = "ひったくり", Icon = "ic_map_criminal9" });
            // Items sharing a Key form one polygon group, coloured by their summed Count and
            // tagged with the item array that the tap dialog shows.
            Parallel.ForEach(ndata.GroupBy(x => x.Key).ToDictionary(gdc => gdc.Key, gdc => gdc.ToArray()), (kv) =>
            {
                // The key is comma-separated, and its second field is the area code looked up in
                // AreaGeometries; areas without a geometry draw nothing.
                var kvs = kv.Key.Split(',');
                var code = kvs[1];
                var latitude = Double.Parse(kvs[2]);
                var longitude = Double.Parse(kvs[3]);
                if (code != null && BaseMapView.AreaGeometries.ContainsKey(code))
                {
                    foreach (var coordinates in BaseMapView.AreaGeometries[code])
                    {
                        foreach (var polygon in MapUtility.ConvCoordinates2Polygons(coordinates.Geometry.Coordinates, kv.Key, Functions.GetLegendColor(lareaLegend, kv.Value.Sum(r => r.Count)), Color.FromHex("#c23616"), strokeWidth: 2, MapUtility.ViewZoom, tag: kv.Value, callback: Handle_Clicked_AddressArea)) MapPolygons.Enqueue(polygon);
                    }
                }
            });

            // City polygons appear on the reduced zoom group and use a legend 20 times wider. With
            // three months the scale is 60.
            var cities = App.CityInfo.Where(x => x.Code > 100);
            var cityLegend = Functions.MakeLegend(span.Count() * 20);
            WideAreaLegend = BuildLegend(span.Count() * 20);
            Parallel.ForEach(cities, (city) =>
            {
                var coordinates = BaseMapView.AreaCities[city.Code.ToString()];
                // Items are summed per city by PrefCityCode, and cities with no matching count get
                // no polygon.
                var cPref = toukeiData.Where(x => x.PrefCityCode == city.Code).Sum(x => x.Count);
                if (cPref > 0)
                {
                    foreach (var c in coordinates)
                    {
                        foreach (var polygon in MapUtility.ConvCoordinates2Polygons(c.Geometry.Coordinates, city.Code.ToString(), Functions.GetLegendColor(cityLegend, cPref), Color.FromHex("#c23616"), strokeWidth: 3, MapUtility.ViewReduction)) MapPolygons.Enqueue(polygon);
                    }
                }
            });
        }

        /// <summary>
        /// Filters mail by selected month, and MapUtility.MailBuilder then queues its polygons.
        /// Both legend slots share the same month-scaled scale.
        /// </summary>
        private void MailBuilder()
        {
            if (MailData == null) return;
            int[] span = GetToggleIntFilter(MailSpan);
            var areaLegend = Functions.MakeLegend(span.Count());
            NarrowAreaLegend = BuildLegend(span.Count());
            WideAreaLegend = BuildLegend(span.Count());

            MapUtility.Clear(MapPins);

            DisplayData = MailData.Where(x => span.Contains(int.Parse(x.SendAt.ToString("yyyyMM")))).ToArray();
            MapUtility.MailBuilder(MapPolygons, DisplayData, areaLegend, Handle_Clicked_Address, Handle_Clicked_Address);
        }

        public override void ShowSpan(EventHandler callback)
        {
            // The month list shown matches the active segment.
            var items = Segment.SelectedSegment == 0 ? TokeiSpan : MailSpan;
            var filterPage = new MapFilterPage("表示期間選択", items.Values.ToList(), MapFilterPage.Order.Descending);
            IsFilterChange = false;
            filterPage.Toggled += (object sender, ToggledEventArgs e) =>
            {
                // Switches without a ClassId do not count as a change.
                if ((sender as Switch).ClassId == null) return;
                IsFilterChange = true;
            };
            // FilterPage_Close is subscribed before the caller's callback, so the rebuild starts
            // first; being async, it may finish after the callback.
            filterPage.Close += FilterPage_Close;
            filterPage.Close += callback;
            Page.Navigation.PushPopupAsync(filterPage, false);
        }

        /// <summary>
        /// Unlike ShowSpan, it always edits the crime-type filters, whichever segment is active.
        /// </summary>
        public override void ShowLegend(EventHandler callback)
        {
            var items = TokeiFilter.Values.ToList();
            var filterPage = new MapFilterPage("事案種別選択", items, MapFilterPage.Order.Ascending);
            IsFilterChange = false;
            filterPage.Toggled += (object sender, ToggledEventArgs e) =>
            {
                if ((sender as Switch).ClassId == null) return;
                IsFilterChange = true;
            };
            filterPage.Close += FilterPage_Close;
            filterPage.Close += callback;
            Page.Navigation.PushPopupAsync(filterPage, false);
        }

        private void PinClicked(object sender, PinClickedEventArgs e)
        {
            // Leaves the pin tap unhandled so the map's own pin behaviour still applies.
            e.Handled = false;
        }

        private void FilterPage_Close(object sender, EventArgs e)
        {
            if (!IsFilterChange) return;
            Segment_ValueChanged(null, new SegmentSelectEventArgs { NewValue = Segment.SelectedSegment });
        }

        protected override void CameraIdleFinish()
        {
            List<AddressItems> itemList = null;

            // Only the statistics view at or above AreaLimitZoomLevel (11.75) lists the drawn
            // elements. Otherwise the list comes from GetVisibleMailList over DisplayData, which
            // is also the case for statistics when zoomed out.
            if (Segment.SelectedSegment == 0 && Map.CameraPosition.Zoom >= AreaLimitZoomLevel)
            {
                itemList = GetVisibleCriminal();
            }
            else
            {
                itemList = GetVisibleMailList(DisplayData);
            }
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                if (LayerSheetView != null)
                {
                    LayerSheetView.DataNotFound = itemList.Count == 0;
                    // Items are ordered newest first by month or send time.
                    LayerSheetView.BindingContext = itemList.OrderByDescending(p => p.SendAt);
                }
            });
        }

        private List<AddressItems> GetVisibleCriminal()
        {
            if (DisplayData == null) return new List<AddressItems>();

            // Starts from the items behind visible pins, then adds every item tagged on polygons
            // currently on the map.
            var itemList = MapPins.Where(x => x.IsVisible).Select(x => x.Tag as AddressItems).ToList();

            foreach (var p in Map.Polygons)
            {
                foreach (var pt in p.Tag as AddressItems[]) itemList.Add(pt);
            }
            return itemList;
        }

        protected void Handle_Clicked_AddressArea(object sender, EventArgs e)
        {
            Polygon polygon = sender as Polygon;
            if (polygon != null)
            {
                // Only narrow-area polygons carry an item array, so other polygons open no dialog.
                var tag = polygon.Tag as AddressItems[];
                if (tag != null)
                {
                    var popup = new MapCriminalDialogPage();
                    popup.BindingContext = tag;
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushPopupAsync(popup, false);
                }
            }
        }

        protected override void Clear()
        {
            Segment.IsVisible = false;
            MapUtility.RemoveMapElements(Map, MapPins, MapPolygons);
            // Undoes the subscriptions made in Initialize.
            LayerSheetView.ItemTapped -= Handle_SheetView_ItemTapped;
            Map.PinClicked -= PinClicked;
            // The dictionaries are emptied so the next load rebuilds them; TokeiFilter's keys come
            // from its Count, so they restart at "1".
            TokeiFilter.Clear();
            TokeiSpan.Clear();
            MailSpan.Clear();
        }
    }
}
