/*
 * Shows a map route from the device's location to one police station, with its distance, travel
 * time and turn-by-turn steps. The constructor configures the map, pins the station and opens a
 * loading popup. LoadingAsync does the first route search in mode 0, frames the camera and closes
 * that popup. Later searches use the mode chosen in the segment control and run from the control's
 * selection event or the reroute button. Reroute is the shared path: it fetches a route, updates
 * the labels and list on the main thread and redraws the single polyline through DrawRoute.
 */
using PinType = Xamarin.Forms.GoogleMaps.PinType;
using Points = AiForms.Effects.Border;

using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using System;
using System.Linq;
using AlreVia.Items;
using AlreVia.Pages;
using Rg.Plugins.Popup.Extensions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using System.Threading;
using AlreVia.Views;
using AlreVia.Localization;
using Xamarin.Forms.Xaml;

namespace AlreVia.Directions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteNavigationPage : BaseContentPage
    {
        /// <summary>
        /// Station the route leads to; Reroute reads its coordinates on every search.
        /// </summary>
        PoliceStationItem PoliceStation;

        public RouteNavigationPage(PoliceStationItem policeStationItems)
        {
            InitializeComponent();

            // Load presettings
            var status = Functions.HasLocationPermission();
            LocationButton.IsVisible = status;
            Map.MyLocationEnabled = status;
            Map.UiSettings.MyLocationButtonEnabled = false;
            Map.UiSettings.ZoomControlsEnabled = false;
            Map.UiSettings.CompassEnabled = true;
            Map.UiSettings.RotateGesturesEnabled = false;

            PoliceStation = policeStationItems;
            // The title is the station name followed by a fixed Japanese suffix.
            this.Title = PoliceStation.Name + "までのルート";

            Map.Pins.Add(new Pin
            {
                Type = PinType.Place,
                Label = policeStationItems.Name,
                Address = policeStationItems.Address,
                Position = new Position(policeStationItems.Latitude, policeStationItems.Longitude),
                Icon = BitmapDescriptorFactory.FromBundle("ic_map_history3"),
                Anchor = new Point(.5f, 1f),
                Tag = policeStationItems,
            });

            TargetPlace.Text = policeStationItems.Name;

            var loadingPage = new LoadingPage(Translate.Value("RouteSearching"));
            // The push is not awaited, so construction goes on while the popup opens;
            // LoadingAsync's finally block pops it.
            Navigation.PushPopupAsync(loadingPage, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is added here and removed in OnDisappearing, so each time the page
            // appears it is attached only once.
            SegControl.OnSegmentSelected += SegControl_OnSegmentSelected;
        }

        async void SegControl_OnSegmentSelected(object sender, SegmentSelectEventArgs e)
        {
            await RerouteUser();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            SegControl.OnSegmentSelected -= SegControl_OnSegmentSelected;
        }

        async void Handle_Rerote_Clicked(object sender, System.EventArgs e)
        {
            // Returns without searching when App.Processing.RunPossible() is false.
            if (!App.Processing.RunPossible()) return;

            await RerouteUser();
        }

        /// <summary>
        /// Always returns true, whether or not a route was found; only the toast text shows the
        /// outcome.
        /// </summary>
        async Task<bool> RerouteUser()
        {
            var routes = await Reroute(SegControl.SelectedSegment);

            var toast = new Label
            {
                Opacity = 1,
                BackgroundColor = Color.FromHex("#FFFFFF"),
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                Padding = new Thickness(13, 5),
                Text = routes == null ? Translate.Value("RouteFailed") : Translate.Value("RouteUpdated"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Points.SetOn(toast, true);
            Points.SetRadius(toast, 13);
            MapBody.Children.Add(toast);

            // The toast stays fully visible for 1 second, then fades over 2 seconds, so it is on
            // screen for about 3 seconds.
            await Task.Delay(1000);
            await toast.FadeTo(0, 2000).ContinueWith(arg =>
            {
                // The continuation may run off the UI thread, so removing the toast is marshalled
                // back to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    MapBody.Children.Remove(toast);
                });
            });
            return true;
        }

        protected override async Task<bool> LoadingAsync()
        {
            try
            {
                if (!Functions.HasLocationPermission())
                {
                    Functions.ModalErrorMessage(this, Translate.Value("AppName"), Translate.Value("LocationPermission"), true);
                    return false;
                }

                var routes = await Reroute(0);
                if (routes == null)
                {
                    Functions.ModalErrorMessage(this, Translate.Value("AppName"), Translate.Value("RouteNotFound"), false);
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Arrange camera positions
                        var leg = routes.Routes.FirstOrDefault();
                        // Only the first route's bounds are used, and the 40 passed to NewBounds
                        // pads the fitted area.
                        var south = leg.Bounds.Southwest;
                        var north = leg.Bounds.Northeast;

                        Map.MoveCamera(CameraUpdateFactory.NewBounds(new Bounds(new Position(south.Latitude, south.Longitude), new Position(north.Latitude, north.Longitude)), 40));
                    });

                    Functions.ModalErrorMessage(this, Translate.Value("AppName"), Translate.Value("RouteAlert"), false);
                }
                return true;
            }
            finally
            {
                // Pops the loading popup only if one is still on the stack; being in finally, this
                // also runs after the early permission return.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                    Device.BeginInvokeOnMainThread(() => Navigation.PopPopupAsync(false));
            }
        }

        async Task<DirectionItems> Reroute(int mode)
        {
            // A null result means failure to both callers, and the same null is returned when no
            // route is found.
            if (!Functions.HasLocationPermission()) return null;

            // Asks for a medium-accuracy fix with a 3-second span.
            var position = await Functions.GetCurrentLocation(new CancellationTokenSource(), GeolocationAccuracy.Medium, TimeSpan.FromSeconds(3));

            var route = await Core.Route(mode, position.Latitude, position.Longitude, PoliceStation.Latitude, PoliceStation.Longitude);
            // A null route, null positions or an empty position list all take the fallback path.
            if (route == null || route.Positions == null || route.Positions.Count() < 1)
            {
                // The fallback builds a two-point route, from the current position to the station,
                // and draws it as a straight line. It shows the straight-line distance and "--" as
                // the time, and still returns null so callers report failure.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // No route found: draw a straight line from my location to the station instead.
                    route = new DirectionItems();
                    route.Positions = new System.Collections.Generic.List<Position>();
                    route.Positions.Add(new Position(position.Latitude, position.Longitude));
                    route.Positions.Add(new Position(PoliceStation.Latitude, PoliceStation.Longitude));

                    DistanceRoute.Text = GeoMath.GetDistance4Text(position.Latitude, position.Longitude, PoliceStation.Latitude, PoliceStation.Longitude, 0);
                    ArrivalTime.Text = "--";

                    DrawRoute(route);
                });

                return null;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // Show the distance, time and steps of the first leg.
                var leg = route.Routes[0].Legs.FirstOrDefault();
                DistanceRoute.Text = leg.Distance.Text;
                ArrivalTime.Text = leg.Duration.Text;

                List.ItemsSource = leg.Steps;

                DrawRoute(route);
            });
            return route;
        }

        void DrawRoute(DirectionItems routes)
        {
            var polyline = Core.MakeRoute(routes);

            // The existing lines are cleared first, so the map shows only the newest route.
            Map.Polylines.Clear();
            Map.Polylines.Add(polyline);
        }

        void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // Clearing the selection lets the same step be tapped again.
            List.SelectedItem = null;

            if (e.Item is Step step)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Centres the map on the tapped step's start point at zoom level 16.
                    Map.MoveCamera(CameraUpdateFactory.NewPositionZoom(new Position(step.StartLocation.Latitude, step.StartLocation.Longitude), 16));
                });
            }
        }

        void Handle_Close_Clicked(object sender, System.EventArgs e)
        {
            // The same RunPossible gate as the reroute button; the page closes only when it
            // returns true.
            if (!App.Processing.RunPossible()) return;
            Navigation.PopModalAsync(false);
        }
    }
}
