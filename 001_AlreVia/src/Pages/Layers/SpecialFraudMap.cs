/*
 * Loads incident mail records from a JSON endpoint, groups them into monthly filter entries, and
 * draws the records of the toggled months as polygons on the map. LoadAndRefresh fills MailSpan
 * and MailData, then MapDraw narrows MailData into DisplayData using the months that are switched
 * on. CameraIdleFinish lists the visible part of DisplayData in the sheet view, newest first.
 * ShowSpan opens a popup over the same MailSpan entries and redraws only if a switch was toggled.
 * Clear removes map elements, unhooks the tap handler and empties MailSpan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Localization;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia.Pages.Layers
{
    public class SpecialFraudMap : AbstructLayer
    {

        /// <summary>
        /// Keys are "yyyyMM" strings taken from each record's Registration time, and each value
        /// carries that month as an int and whether it starts switched on.
        /// </summary>
        Dictionary<string, MapFilterItems> MailSpan = new Dictionary<string, MapFilterItems>();

        AddressItems[] MailData;

        AddressItems[] DisplayData;

        /// <summary>
        /// The filter popup's Toggled handler sets this, and it is read on close so that nothing is
        /// redrawn when no switch changed.
        /// </summary>
        bool IsFilterChange;

        private BaseMapPage MapPage => (BaseMapPage)Page;
        private SpecialFraudSheetView LayerSheetView => (SpecialFraudSheetView)SheetView;

        public SpecialFraudMap()
        {
            HasLegend = true;
            SheetView = new SpecialFraudSheetView();
        }

        protected override void Initialize(CancellationToken token)
        {
            Map.MinZoom = 8f;
            Map.MaxZoom = 16.5f;
            LayerTitle = "アポ電情報";
            AreaLimitZoomLevel = 23;
            HasLegend = false;
            LayerSheetView.ItemTapped += Handle_SheetView_ItemTapped;
            // Loading runs on a pool thread, and its task is not awaited here.
            Task.Run(LoadAndRefresh);
        }

        protected override async Task<bool> LoadAndRefresh()
        {
            MapPage?.StartLoading();
            var json = await WebRequest.GetAsync(WebRequest.GetUrl("json/incident/full_3.json"));
            var list = new List<AddressItems>();
            if (WebRequest.DeserializeObject(json, out List<IncidentMailItem> data))
            {
                foreach (var item in data)
                {
                    // Records registered before MapLimitTime are dropped and add no month entry.
                    if (item.Registration < MapLimitTime)
                        continue;

                    item.AddressCode = null;
                    string key = item.Registration.ToString("yyyyMM");

                    if (!MailSpan.ContainsKey(key))
                    {
                        // yyyyMM integers compare in calendar order, so only the previous month
                        // and later months start switched on.
                        var intKey = int.Parse(key);
                        var baseDt = int.Parse(DateTime.Now.AddMonths(-1).ToString("yyyyMM"));
                        MailSpan.Add(key, new MapFilterItems(intKey, item.Registration, intKey >= baseDt, new int[] { intKey }));
                    }
                    list.Add(ConvMailItems(item));
                }
            }
            // An empty list, from failed deserialization or from every record being too old, shows
            // an error and leaves MailData as it was.
            if (list.Count == 0)
            {
                //エラー
                Functions.ModalErrorMessage(null, Translate.Value("NetworkError"), Translate.Value("LoadingNetworkError"));
                MapPage?.FinishLoading();
                return true;
            }
            MailData = list.ToArray();
            MapDraw();
            return true;
        }

        private async void MapDraw()
        {
            if (MailData == null)
                return;
            MapPage?.StartLoading();
            await Task.Delay(150);
            MapUtility.RemoveMapElements(Map, MapPins, MapPolygons);
            int[] span = GetToggleIntFilter(MailSpan);
            // The legend gets ten entries for each selected month.
            Dictionary<int, string> legendColor = Functions.MakeLegend(span.Count() * 10);
            NarrowAreaLegend = BuildLegend(span.Count() * 10);
            WideAreaLegend = BuildLegend(span.Count() * 10);
            MapUtility.Clear(MapPins);
            // Keeps the records whose SendAt month, as a yyyyMM int, is among the selected months.
            DisplayData = MailData.Where(x => span.Contains(int.Parse(x.SendAt.ToString("yyyyMM")))).ToArray();
            MapUtility.MailBuilder(MapPolygons, DisplayData, legendColor, new EventHandler(Handle_Clicked_Address), new EventHandler(Handle_Clicked_Address));
            Device.BeginInvokeOnMainThread(() =>
            {
                // Calling the camera-idle handler directly refreshes the sheet list for the new
                // DisplayData without moving the camera.
                OnCameraIdled(null, null);
                MapPage?.FinishLoading();
            });
        }

        public override void ShowSpan(EventHandler callback)
        {
            var mailFilterItems = MailSpan;
            var mapFilterPage = new MapFilterPage("表示期間選択", mailFilterItems.Values.ToList(), MapFilterPage.Order.Descending);
            IsFilterChange = false;
            // Switches whose ClassId is null are ignored, so toggling them does not mark the
            // filter as changed.
            mapFilterPage.Toggled += (sender, e) => { if ((sender as Switch).ClassId == null) return; IsFilterChange = true; };
            mapFilterPage.Close += FilterPage_Close;
            // Handlers run in subscription order, so the redraw starts before the caller's
            // callback runs, but it may not have finished.
            mapFilterPage.Close += callback;
            Page.Navigation.PushPopupAsync(mapFilterPage, false);
        }

        private void FilterPage_Close(object sender, EventArgs e)
        {
            if (!IsFilterChange)
                return;
            MapDraw();
        }

        protected override void CameraIdleFinish()
        {
            // The visible list is computed on the calling thread, and only the sheet bindings are
            // set on the main thread.
            var addItems = GetVisibleMailList(DisplayData);
            Device.BeginInvokeOnMainThread(() =>
            {
                LayerSheetView.DataNotFound = addItems.Count == 0;
                LayerSheetView.BindingContext = addItems.OrderByDescending(p => p.SendAt);
            });
        }

        protected override void Clear()
        {
            MapUtility.RemoveMapElements(Map, MapPins, MapPolygons);
            LayerSheetView.ItemTapped -= Handle_SheetView_ItemTapped;
            // Once MailSpan is emptied, the next load rebuilds the month entries with their
            // default switch states.
            MailSpan.Clear();
        }
    }
}
