/*
 * Finds the police station nearest the device and draws a driving route to it. Initialize hooks
 * PinClicked and starts LoadAndRefresh in the background. LoadAndRefresh needs location permission
 * and a position fix, and loads station data if it is absent. It then picks the closest station,
 * queues a pin and a route polyline, and fits the camera to the route. PinClicked opens a station
 * dialog only for this layer's pins. Clear detaches the handler and removes every element the
 * layer added.
 */
namespace AlreVia.Pages.Layers {
    using AlreVia.Items;
    using Rg.Plugins.Popup.Extensions;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.GoogleMaps;

    public class PoliceRouteMap : AbstructLayer {
        public PoliceRouteMap() {
        }

        protected override void Initialize(CancellationToken token) {
            // Removing the handler before adding it keeps a single subscription if Initialize runs
            // more than once.
            Map.PinClicked -= PinClicked;
            Map.PinClicked += PinClicked;

            Task.Run(LoadAndRefresh);
        }

        protected override async System.Threading.Tasks.Task<bool> LoadAndRefresh() {
            if (!Functions.HasLocationPermission()) {
                // This code runs off the UI thread, so the alert is awaited through
                // InvokeOnMainThreadAsync.
                await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("AlerLocation"), "OK"));
                return false;
            }

            // Waits up to three seconds for a fix and reports failure through IsError.
            Position position = await Functions.GetCurrentLocation(TimeSpan.FromSeconds(3));
            if (position.IsError) {
                await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("AlerLocation"), "OK"));
                return false;
            }

            // Starting at MaxValue lets the first station always become the target. The strict
            // less-than keeps the earlier station when two are the same distance away.
            double distance = double.MaxValue;
            PoliceStationItem target = null;

            if (App.PoliceStationInfo == null) {
                if (!await App.LoadPoliceStationInfo())
                    return false;
            }

            foreach (PoliceStationItem item in App.PoliceStationInfo) {
                float dst = GeoMath.GetDistance(position.Latitude, position.Longitude, item.Latitude, item.Longitude, 0);
                if (dst < distance) {
                    target = item;
                    distance = dst;
                }
            }

            Directions.DirectionItems routeInfo = await Directions.Core.Route(3, position.Latitude, position.Longitude, target.Latitude, target.Longitude);

            // Stations of type STATION get the ic_map_ps icon and every other type gets ic_map_pb.
            // ZIndex is 100 minus PoliceType, so lower type values draw on top.
            string icon = target.PoliceType == PoliceStationItem.STATION ? "ic_map_ps" : "ic_map_pb";
            Pin ship = new Pin {
                Type = PinType.Place,
                Label = target.Name,
                Address = target.Address,
                Position = new Position(target.Latitude, target.Longitude, 2000),
                Icon = BitmapDescriptorFactory.FromBundle(icon),
                ZIndex = 100 - target.PoliceType,
                Key = "Goad",
                Anchor = new Point(0.5, 1),
                Group = MapUtility.ViewZoom,
                Tag = target
            };
            MapPins.Enqueue(ship);

            var polyline = Directions.Core.MakeRoute(routeInfo);
            MapPolylines.Enqueue(polyline);

            // Minimums start at MaxValue and maximums at MinValue, so the first route point sets
            // both. For example, points at (35.0, 139.7) and (35.2, 139.5) give a lower left of
            // (35.0, 139.5) and an upper right of (35.2, 139.7).
            double llx = double.MaxValue;
            double lly = double.MaxValue;
            double urx = double.MinValue;
            double ury = double.MinValue;

            foreach (Position pos in polyline.Positions) {
                llx = Math.Min(llx, pos.Longitude);
                lly = Math.Min(lly, pos.Latitude);
                urx = Math.Max(urx, pos.Longitude);
                ury = Math.Max(ury, pos.Latitude);
            }

            Device.BeginInvokeOnMainThread(() => {
                    // The bounds, with 10 of padding, bring the whole route into view.
                    Map.MoveCamera(CameraUpdateFactory.NewBounds(new Bounds(new Position(lly, llx, 2000), new Position(ury, urx, 2000)), 10));
                    this.OnCameraIdled(null, null);
                });
            return true;
        }

        private void PinClicked(object sender, PinClickedEventArgs e) {
            // Clicks on pins this layer did not queue return with Handled left false, so other
            // handling still applies.
            if (!MapPins.Contains(e.Pin))
                return;

            e.Handled = true;

            // The dialog binds to the PoliceStationItem stored in the pin's Tag and opens without
            // animation.
            Application.Current.MainPage.Navigation.PushPopupAsync(new PoliceStationDialog {
                BindingContext = e.Pin.Tag
            }, false);
        }

        protected override void Clear() {
            // Detaching the handler stops a cleared layer from taking pin clicks.
            Map.PinClicked -= PinClicked;
            MapUtility.RemoveMapElements(this.Map, MapPins, MapPolygons, MapPolylines);
        }
    }
}
