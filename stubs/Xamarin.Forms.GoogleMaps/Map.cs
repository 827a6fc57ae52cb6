// Stand-in for Xamarin.Forms.GoogleMaps Map, UiSettings and MapStyle: a plain Forms view that keeps its
// pins, polygons, polylines, circles and camera, works out its visible region and raises its events;
// this app's GetMyLocation asks the device (the Xamarin.Essentials stand-in) for its location.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.GoogleMaps
{
    public class Map : View
    {
        public static readonly BindableProperty MyLocationEnabledProperty = BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);

        /// <summary>The size used for the visible region before the map has been laid out.</summary>
        static readonly Size DefaultViewportSize = new Size(360, 640);

        CameraUpdate initialCameraUpdate;

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public IList<Polygon> Polygons { get; } = new ObservableCollection<Polygon>();

        public IList<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();

        public IList<Circle> Circles { get; } = new ObservableCollection<Circle>();

        public UiSettings UiSettings { get; } = new UiSettings();

        public bool MyLocationEnabled
        {
            get { return (bool)GetValue(MyLocationEnabledProperty); }
            set { SetValue(MyLocationEnabledProperty, value); }
        }

        public bool IsIndoorEnabled { get; set; }

        public bool HasRotationEnabled { get; set; }

        /// <summary>Room kept free of map controls at the map's edges.</summary>
        public Thickness Padding { get; set; }

        public double MinZoom { get; set; } = 2;

        public double MaxZoom { get; set; } = 21;

        public MapStyle MapStyle { get; set; }

        public Pin SelectedPin { get; set; }

        /// <summary>The camera; null until the first camera update.</summary>
        public CameraPosition CameraPosition { get; private set; }

        /// <summary>The visible corners; null until the first camera update.</summary>
        public MapRegion Region { get; private set; }

        /// <summary>Moves the camera at once; the map reports it idle from the main loop, once it is shown.</summary>
        public CameraUpdate InitialCameraUpdate
        {
            get { return initialCameraUpdate; }
            set
            {
                initialCameraUpdate = value;
                ApplyCamera(value);
                Device.BeginInvokeOnMainThread(() => CameraIdled?.Invoke(this, new CameraIdledEventArgs(CameraPosition)));
            }
        }

        public event EventHandler<PinClickedEventArgs> PinClicked;

        public event EventHandler<CameraMoveStartedEventArgs> CameraMoveStarted;

        public event EventHandler<CameraIdledEventArgs> CameraIdled;

        internal Size ViewportSize => Width > 0 && Height > 0 ? new Size(Width, Height) : DefaultViewportSize;

        public Task<AnimationStatus> MoveCamera(CameraUpdate cameraUpdate)
        {
            CameraMoveStarted?.Invoke(this, new CameraMoveStartedEventArgs());
            ApplyCamera(cameraUpdate);
            CameraIdled?.Invoke(this, new CameraIdledEventArgs(CameraPosition));
            return Task.FromResult(AnimationStatus.Finished);
        }

        /// <summary>
        /// The device's position as the my-location layer has it: its accuracy when known, or a
        /// position marked IsError when there is none or location is not permitted.
        /// </summary>
        public async Task<Position> GetMyLocation()
        {
            try
            {
                var location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();
                if (location != null)
                {
                    return location.Accuracy.HasValue
                        ? new Position(location.Latitude, location.Longitude, location.Accuracy.Value)
                        : new Position(location.Latitude, location.Longitude);
                }
            }
            catch (Xamarin.Essentials.PermissionException)
            {
            }
            return new Position(0, 0, 0, true);
        }

        /// <summary>The user taps a pin: PinClicked is raised and, unless a handler handled it, the pin is selected.</summary>
        public bool SendPinClicked(Pin pin)
        {
            var args = new PinClickedEventArgs(pin);
            PinClicked?.Invoke(this, args);
            if (!args.Handled)
            {
                SelectedPin = pin;
            }
            return args.Handled;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (CameraPosition != null)
            {
                Region = GetRegion(CameraPosition);
            }
        }

        void ApplyCamera(CameraUpdate cameraUpdate)
        {
            var camera = cameraUpdate.ToCamera(this);
            var zoom = Math.Max(MinZoom, Math.Min(MaxZoom, camera.Zoom));
            CameraPosition = new CameraPosition(camera.Target, zoom, camera.Bearing);
            Region = GetRegion(CameraPosition);
        }

        MapRegion GetRegion(CameraPosition camera)
        {
            var world = Mercator.TileSize * Math.Pow(2, camera.Zoom);
            var size = ViewportSize;
            var x = Mercator.X(camera.Target.Longitude);
            var y = Mercator.Y(camera.Target.Latitude);
            var left = Mercator.Longitude(x - size.Width / 2 / world);
            var right = Mercator.Longitude(x + size.Width / 2 / world);
            var far = Mercator.Latitude(y - size.Height / 2 / world);
            var near = Mercator.Latitude(y + size.Height / 2 / world);
            return new MapRegion(new Position(near, left), new Position(near, right), new Position(far, left), new Position(far, right));
        }
    }

    public class UiSettings
    {
        public bool ZoomControlsEnabled { get; set; } = true;

        public bool RotateGesturesEnabled { get; set; } = true;

        public bool MyLocationButtonEnabled { get; set; } = true;

        public bool CompassEnabled { get; set; } = true;
    }

    public class MapStyle
    {
        MapStyle(string jsonStyle)
        {
            JsonStyle = jsonStyle;
        }

        public string JsonStyle { get; }

        public static MapStyle FromJson(string json)
        {
            return new MapStyle(json);
        }
    }
}
