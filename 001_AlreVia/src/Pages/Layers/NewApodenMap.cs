/*
 * Downloads incident items from one JSON feed and draws only those registered today as polygons on
 * the map. Initialize sets the legends and zoom limit, then starts LoadAndRefresh on a worker
 * thread. LoadAndRefresh filters and converts the items, stores them in both MailData and
 * DisplayData, and calls MapDraw. MapDraw clears the old map elements, builds new polygons, and
 * finishes on the main thread. The page's loading indicator is ended on every exit path, including
 * error and empty results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using TimeZoneConverter;
using Newtonsoft.Json;


using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Localization;

using static AlreVia.Http.WebRequest;
using System.Net;

namespace AlreVia.Pages.Layers
{
    public class NewApodenMap : AbstructLayer
    {
        private BaseMapPage MapPage => (BaseMapPage)Page;


        public NewApodenMap()
        {
            Description = "本日のアポ電情報 表示中";
        }

        protected override void Initialize(CancellationToken token)
        {
            Functions.MakeLegend(5);
            NarrowAreaLegend = BuildLegend(5);
            WideAreaLegend = BuildLegend(5);
            AreaLimitZoomLevel = 23;

            // The returned Task is not awaited, so Initialize returns before any data arrives, and
            // the token is not handed to the load.
            Task.Run(LoadAndRefresh);
        }

        private AddressItems[] MailData = null, DisplayData = null;


        protected override async Task<bool> LoadAndRefresh()
        {
            MapPage?.StartLoading();

            var responseJson = await GetAsync(GetUrl("json/incident/full_3.json"));  // アポ電

            List<AddressItems> workDrawData = new List<AddressItems>();
            List<IncidentMailItem> mailData;

            if (DeserializeObject(responseJson, out mailData))
            {
                foreach (var mailItem in mailData)
                {
                    // Compares calendar dates only, using the device clock: an item registered at
                    // 23:59 yesterday is dropped, while one at 00:01 today is kept.
                    if (mailItem.Registration.Date == DateTime.Now.Date)
                    {
                        workDrawData.Add(ConvMailItems(mailItem));
                    }
                }
            } 
            else
            {
                Functions.ModalErrorMessage(null, Translate.Value("NetworkError"), Translate.Value("LoadingNetworkError"), false);
                MapPage?.FinishLoading();
                return false;
            }

            // With nothing for today the method returns before assigning, so MailData and
            // DisplayData keep whatever an earlier load stored and the map is not redrawn.
            if (workDrawData.Count == 0)
            {
                MapPage?.FinishLoading();
                return false;
            }

            // すべて
            MailData = DisplayData = workDrawData.ToArray();
            MapDraw();

            return true;
        }


        /// <summary>
        /// This is async void, so callers cannot await it or observe its exceptions; the 150 ms
        /// delay comes before old elements are removed and polygons are rebuilt from DisplayData.
        /// </summary>
        private async void MapDraw()
        {
            if (MailData == null) return;

            MapPage?.StartLoading();
            await Task.Delay(150);
            var apodenLegend = Functions.MakeLegend(5);
            MapUtility.RemoveMapElements(Map, MapPins, MapPolygons, null);

            MapUtility.MailBuilder(MapPolygons, DisplayData, apodenLegend, Handle_Clicked_Address, Handle_Clicked_Address);

            // The camera-idle handler is invoked directly with null arguments, together with
            // FinishLoading, on the main thread once the polygons have been added.
            Device.BeginInvokeOnMainThread(() =>
            {
                OnCameraIdled(null, null);
                MapPage?.FinishLoading();
            });
        }

        protected override void Clear()
        {
            MapUtility.RemoveMapElements(Map, MapPins, MapPolygons, null);
        }
    }

}
