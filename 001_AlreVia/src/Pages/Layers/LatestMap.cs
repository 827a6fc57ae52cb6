/*
 * Draws recent incident mail locations as map polygons. Initialize sets the zoom limits and starts
 * LoadAndRefresh on a background task. LoadAndRefresh filters IncidentMails by MapLimitTime,
 * converts each kept item and passes the array to DrawMap. DrawMap rebuilds the polygons through
 * MapUtility.MailBuilder, then tells the page that loading is finished. IncidentMails must be
 * assigned before Initialize runs, or nothing is drawn.
 */
namespace AlreVia.Pages.Layers {
    using AlreVia.Items;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.GoogleMaps;

    public class LatestMap : AbstructLayer {
        private BaseMapPage MapPage {
            get { return (BaseMapPage)Page; }
        }

        public List<IncidentMailItem> IncidentMails;
        private AddressItems[] MailData;
        private AddressItems[] DisplayData;

        public LatestMap() {
        }

        protected override void Initialize(System.Threading.CancellationToken token) {
            Map.MinZoom = 8;
            Map.MaxZoom = 16.5f;
            AreaLimitZoomLevel = 11.75;

            // The returned bool is ignored, so when nothing qualifies the map stays as it was and
            // FinishLoading is never called from this path.
            Task.Run(LoadAndRefresh);
        }

        protected override async System.Threading.Tasks.Task<bool> LoadAndRefresh() {
            if (IncidentMails == null)
                return false;

            List<AddressItems> list = new List<AddressItems>();
            foreach (IncidentMailItem item in IncidentMails) {
                // The comparison is strict, so an item registered exactly at MapLimitTime is kept.
                if (item.Registration < MapLimitTime)
                    continue;
                list.Add(ConvMailItems(item));
            }

            if (list.Count == 0)
                return false;

            MailData = list.ToArray();
            DrawMap();
            return true;
        }

        private void DrawMap() {
            MapUtility.RemoveMapElements(this.Map, MapPins, MapPolygons, null);

            Dictionary<int, string> legend = Functions.MakeLegend(8);
            MapUtility.Clear(MapPins);

            DisplayData = MailData;
            MapUtility.MailBuilder(MapPolygons, DisplayData, legend, this.Handle_Clicked_Address, this.Handle_Clicked_Address);

            // DrawMap runs on the Task.Run thread, so camera and page calls are marshalled to the
            // UI thread.
            Device.BeginInvokeOnMainThread(() => {
                    this.OnCameraIdled(null, null);
                    MapPage?.FinishLoading();
                });
        }

        protected override void Clear() {
            MapUtility.RemoveMapElements(this.Map, MapPins, MapPolygons, null);
        }
    }
}
