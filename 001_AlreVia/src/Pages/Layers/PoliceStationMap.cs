/*
 * Shows police stations as map pins and opens a detail popup when one is tapped. Initialize hooks
 * the pin-click handler and loads stations on a background task. That task queues pins into the
 * shared MapPins collection and then runs the camera-idle refresh on the main thread. Clear
 * unhooks the handler and removes those pins.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlreVia.Items;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia.Pages.Layers
{
    public class PoliceStationMap : AbstructLayer
    {
        public PoliceStationMap()
        {
        }

        protected override void Initialize(CancellationToken token)
        {
            // Removing first keeps a repeated Initialize from attaching the handler twice.
            Map.PinClicked -= PinClicked;
            Map.PinClicked += PinClicked;

            // Runs off the UI thread, and the returned success flag is not observed here.
            Task.Run(LoadAndRefresh);
        }

        protected override async Task<bool> LoadAndRefresh()
        {
            if (App.PoliceStationInfo == null)
            {
                // Stations are fetched only once, and a failed fetch ends the load with no pins
                // queued.
                if (await App.LoadPoliceStationInfo() == false)
                    return false;
            }

            foreach (var station in App.PoliceStationInfo)
            {
                var icon = station.PoliceType == PoliceStationItem.STATION ? "ic_map_ps" : "ic_map_pb";
                MapPins.Enqueue(new Pin
                {
                    Type = PinType.Generic,
                    Label = station.Name,
                    Address = station.Address,
                    Position = new Position(station.Latitude, station.Longitude, 2000),
                    Icon = BitmapDescriptorFactory.FromBundle(icon),
                    ZIndex = 100 - station.PoliceType,
                    Key = station.Id.ToString(),
                    Anchor = new Point(0.5, 1),
                    Group = MapUtility.ViewZoom,
                    Tag = station
                });
            }
            
            Device.BeginInvokeOnMainThread(() => OnCameraIdled(null, null));
            return true;
        }


        void PinClicked(object sender, PinClickedEventArgs e)
        {
            // Pins owned by other layers are left unhandled for their own handlers.
            if(MapPins.Contains(e.Pin) == false)
                return;

            e.Handled = true;

            Application.Current.MainPage.Navigation.PushPopupAsync(new PoliceStationDialog
            {
                BindingContext = e.Pin.Tag
            }, false);
        }

        protected override void Clear()
        {
            Map.PinClicked -= PinClicked;
            MapUtility.RemoveMapElements(Map, MapPins, MapPolygons);
        }
    }
}
