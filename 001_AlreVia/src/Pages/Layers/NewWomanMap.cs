/*
 * Shows incidents of type ADALT_CRIME registered in the last month. It downloads the same feed as
 * the child layer but keeps a different incident type. Initialize fixes the zoom limit and runs
 * LoadAndRefresh on a worker thread; the filtered items go into MailData, and DrawLayer redraws.
 * DrawLayer waits briefly, removes earlier elements, has MailBuilder copy MailData into
 * DisplayData and build polygons, then runs the camera-idle handler and FinishLoading on the main
 * thread.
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

using static AlreVia.Http.WebRequest;
using AlreVia.Localization;


namespace AlreVia.Pages.Layers
{
    public class NewWomanMap : AbstructLayer
    {
        private BaseMapPage MapPage => (BaseMapPage)Page;

        public NewWomanMap()
        {
            Description = "直近１ヶ月内の女性に対する事案 表示中";
        }

        protected override void Initialize(CancellationToken token)
        {
            AreaLimitZoomLevel = 11.75;

            // Started on the thread pool without awaiting, so Initialize finishes before the
            // download completes.
            Task.Run(LoadAndRefresh);
        }

        private AddressItems[] MailData = null;

        protected override async Task<bool> LoadAndRefresh()
        {
            MapPage?.StartLoading();

            var responseJson = await GetAsync(GetUrl("json/incident/full_1.json"));  // （女性）

            List<AddressItems> workDrawData = new List<AddressItems>();
            List<IncidentMailItem> mailData;

            if (DeserializeObject(responseJson, out mailData))
            {
                foreach ( var mailItem in mailData)
                {
                    // Anything registered before the base layer's MapLimitTime is discarded before
                    // the type is even checked.
                    if (mailItem.Registration < MapLimitTime) continue;

                    // The cutoff is one calendar month before now, for example 15 May 10:00
                    // becomes 15 April 10:00, and it is recalculated on each pass of the loop.
                    var oneMonth = DateTime.Now.AddMonths(-1);
                    if (mailItem.NewIncdentType == IncidentMailItem.NewCrimeType.ADALT_CRIME && mailItem.Registration >= oneMonth)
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
            

            // An empty filtered list returns false without touching MailData, so a previous
            // drawing remains visible.
            if (workDrawData.Count == 0)
            {
                MapPage?.FinishLoading();
                return false;
            }

            MailData = workDrawData.ToArray();
            DrawLayer();
            return true;
        }


        private AddressItems[] DisplayData = null;

        private async void DrawLayer()
        {
            if (MailData == null) return;

            MapPage?.StartLoading();
            await Task.Delay(150);
            // Clearing happens after the delay and immediately before MailBuilder adds new
            // polygons.
            MapUtility.RemoveMapElements(Map, MapPins, MapPolygons, null);

            MailBuilder();

            // OnCameraIdled is called with null sender and arguments so the base layer reacts to
            // the new polygons as if the camera had just stopped.
            Device.BeginInvokeOnMainThread(() =>
            {
                OnCameraIdled(null, null);
                MapPage?.FinishLoading();
            });
        }


        private void MailBuilder()
        {
            if (MailData == null) return;

            var apodenLegend = Functions.MakeLegend(8);
            MapUtility.Clear(MapPins); // ピン系はすべて消して
            DisplayData = new List<AddressItems>(MailData).ToArray();

            MapUtility.MailBuilder(MapPolygons, DisplayData, apodenLegend, Handle_Clicked_Address, Handle_Clicked_Address);
        }

        /// <summary>
        /// Only map elements are removed; the loaded arrays stay assigned.
        /// </summary>
        protected override void Clear()
        {
            MapUtility.RemoveMapElements(Map, MapPins, MapPolygons, null);
        }
    }

}
