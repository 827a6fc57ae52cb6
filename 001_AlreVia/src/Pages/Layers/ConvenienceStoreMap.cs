/*
 * Loads nearby convenience stores from the server and queues one map pin per store for this layer.
 * Initialize hooks the pin-click handler and starts LoadAndRefresh on a worker thread. The loaded
 * pins go into the inherited MapPins queue, and Clear unhooks the handler and removes the layer's
 * map elements.
 */
using AlreVia.Http;
using AlreVia.Items;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia.Pages.Layers
{
    public class ConvenienceStoreMap : AbstructLayer
    {
        public ConvenienceStoreMap() : base() {}

        protected override void Initialize(CancellationToken token)
        {
            // Removing the handler before adding it keeps exactly one subscription, even when
            // Initialize runs again for the same map.
            this.Map.PinClicked -= this.PinClicked;
            this.Map.PinClicked += this.PinClicked;
            Task.Run(this.LoadAndRefresh);
        }
        protected override async Task<bool> LoadAndRefresh()
        {
            // Stores are requested around the current camera target; coordinates use the invariant
            // culture's number format.
            string responseBody = await WebRequest.GetAsync(WebRequest.GetUrl("list/stores"), new Dictionary<string, string>() {
                { "latitude", this.Map.CameraPosition.Target.Latitude.ToString(CultureInfo.InvariantCulture) },
                { "longitude", this.Map.CameraPosition.Target.Longitude.ToString(CultureInfo.InvariantCulture) },
            });
            // A response that fails to deserialize ends the load with false, and no pins are
            // queued.
            if (!WebRequest.DeserializeObject(responseBody, out List<MapStoreItem> maps)) return false;

            foreach (MapStoreItem item in maps)
                this.MapPins.Enqueue(new Pin
                {
                    Type = PinType.Place,
                    Label = item.ChainName,
                    Address = item.StoreName,
                    Position = new Position(item.Latitude, item.Longitude, 2000),
                    Icon = BitmapDescriptorFactory.FromBundle("ic_map_store"),
                    ZIndex = 90,
                    Anchor = new Point(0.5, 0.5),
                    Group = MapUtility.ViewZoom,
                    Tag = "STORE"
                });
            // The load runs off the UI thread, so the base camera-idle handler is posted back to
            // the main thread once every pin is queued.
            Device.BeginInvokeOnMainThread(() => this.OnCameraIdled(null, null));
            return true;
        }
        private void PinClicked(object sender, PinClickedEventArgs e)
        {
            // Leaving Handled false lets the map's default click behaviour run for these pins.
            e.Handled = false;
        }
        
        protected override void Clear()
        {
            this.Map.PinClicked -= this.PinClicked;
            MapUtility.RemoveMapElements(this.Map, this.MapPins, this.MapPolygons, null);
        }
    }
}
