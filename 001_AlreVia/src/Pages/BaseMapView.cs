/*
 * A Google Maps control that sets its UI options and starting camera when built, and loads two
 * static lookups of GeoJSON features from bundled area files. The constructor calls
 * SetCameraUpdate, which picks the start view and fills AreaCities and AreaGeometries only while
 * they are still null. That way every later instance reuses the first parsed data.
 * DeserializeAddress also fills AreaNames as it goes. MoveToLocation and the MapPinMove overloads
 * move the camera after construction.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Service;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia.Pages
{

    public class BaseMapView : Map
    {
        /// <summary>
        /// Maps an address code to its address text; only DeserializeAddress fills it, and the
        /// first name seen for a code is kept.
        /// </summary>
        public static Dictionary<string, string> AreaNames { get; private set; } = new Dictionary<string, string>();
        public bool IsDrawLine { get; set; } = true;

        private static Dictionary<int, string> _muniCodes;
        public static Dictionary<int, string> MuniCodes
        {
            get { return _muniCodes; }
            private set
            {
                _muniCodes = value;
            }
        }


        /// <summary>
        /// Features grouped by CityCode, shared by all instances.
        /// </summary>
        private static ConcurrentDictionary<string, List<Features>> _areaCities;
        public static ConcurrentDictionary<string, List<Features>> AreaCities
        {
            get { return _areaCities; }
            private set
            {
                _areaCities = value;
            }
        }


        /// <summary>
        /// Features grouped by AddressCode, exposed as AreaGeometries.
        /// </summary>
        private static ConcurrentDictionary<string, List<Features>> _areaAddresses;
        public static ConcurrentDictionary<string, List<Features>> AreaGeometries
        {
            get { return _areaAddresses; }
            private set
            {
                _areaAddresses = value;
            }
        }

        public BaseMapView()
        {
            SetCameraUpdate();
        }

        private void SetCameraUpdate(bool isRestoreLocation = false)
        {
            // Location permission decides whether the device's own location dot is shown.
            bool hasPermission = Functions.HasLocationPermission();
            MyLocationEnabled = hasPermission;
            UiSettings.MyLocationButtonEnabled = false;
            UiSettings.ZoomControlsEnabled = false;
            UiSettings.CompassEnabled = true;
            MinZoom = 3;
            MaxZoom = 18;
            UiSettings.RotateGesturesEnabled = false;

            var mapStyle = Functions.GetResourceFile("AlreVia.Resources.map_style.json");
            // The style is applied only when the resource text is non-empty; otherwise the map
            // keeps its default look.
            if (!string.IsNullOrEmpty(mapStyle))
            {
                MapStyle = MapStyle.FromJson(mapStyle);
            }

            // Start-view precedence: the kept position and zoom from user settings, then the last
            // known device location, then a fixed bounding box.
            if (Config.UserSettings.IS_KEEP_LOCATION)
            {
                InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(new Position(Config.UserSettings.KEEP_LOCATION_LATITUDE, Config.UserSettings.KEEP_LOCATION_LONGITUDE), Config.UserSettings.KEEP_LOCATION_ZOOM);
            }
            else if (Functions.HasLocationPermission())
            {
                // Result waits on the calling thread, here the constructor, until the last known
                // location is returned.
                var location = Functions.GetLastKnownLocation().Result;
                // Either coordinate being exactly 0 counts as no fix; for example (35.6, 0) falls
                // through to the bounding box.
                if (location.Latitude != 0 && location.Longitude != 0)
                    InitialCameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(location.Latitude, location.Longitude), Config.UserSettings.KEEP_LOCATION_ZOOM));
                else
                    InitialCameraUpdate = CameraUpdateFactory.NewBounds(new Bounds(new Position(Constants.LLY, Constants.LLX), new Position(Constants.URY, Constants.URX)), 10);

            }
            else
            {
                InitialCameraUpdate = CameraUpdateFactory.NewBounds(new Bounds(new Position(Constants.LLY, Constants.LLX), new Position(Constants.URY, Constants.URX)), 10);
            }


            // If deserialization returns null, the field stays null and the next constructed map
            // tries again.
            AreaCities = AreaCities ?? DeserializeCities();
            AreaGeometries = AreaGeometries ?? DeserializeAddress();


        }

        public void MoveToLocation()
        {
            if (Functions.HasLocationPermission())
            {
                // The location request runs off the calling thread with a 3-second timeout. The
                // camera move is posted back to the main thread at zoom 15.
                Task.Run(async () =>
                {
                    var location = await Functions.GetCurrentLocation(TimeSpan.FromSeconds(3));
                    var pos = location;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.MoveCamera(CameraUpdateFactory.NewPositionZoom(new Position(pos.Latitude, pos.Longitude), 15));
                    });
                });
            }

        }

        private ConcurrentDictionary<string, List<Features>> DeserializeAddress()
        {

            FeatureCollection candidate;
            var fs = DependencyService.Get<IFile>(DependencyFetchTarget.GlobalInstance);
            var jsonString = fs.LoadData("area", "tokyo.geojson");
            if (WebRequest.DeserializeObject<FeatureCollection>(jsonString, out candidate))
            {
                var areas = new ConcurrentDictionary<string, List<Features>>();
                foreach (var result in candidate.Features)
                {
                    List<Features> addresses;
                    // Features that share an AddressCode are appended to one list. Writing it back
                    // is needed only for a new code.
                    if (areas.ContainsKey(result.Properties.AddressCode))
                    {
                        addresses = areas[result.Properties.AddressCode];
                    }
                    else
                    {
                        addresses = new List<Features>();
                    }

                    addresses.Add(result);

                    areas[result.Properties.AddressCode] = addresses;

                    // AreaNames is a plain static Dictionary that is never cleared, so a repeated
                    // load keeps the names already stored.
                    if(!AreaNames.ContainsKey(result.Properties.AddressCode))
                    {
                        AreaNames.Add(result.Properties.AddressCode, result.Properties.Address);
                    }
                }
                return areas;
            }
            // Returns null when the GeoJSON cannot be parsed.
            return null;
        }

        /// <summary>
        /// Same grouping as DeserializeAddress but keyed by CityCode from the city file, and it
        /// leaves AreaNames alone.
        /// </summary>
        private ConcurrentDictionary<string, List<Features>> DeserializeCities()
        {
            var fs = DependencyService.Get<IFile>(DependencyFetchTarget.GlobalInstance);
            var jsonString = fs.LoadData("area", "tokyo_city.geojson");
            FeatureCollection candidate;
            if (WebRequest.DeserializeObject<FeatureCollection>(jsonString, out candidate))
            {
                var areas = new ConcurrentDictionary<string, List<Features>>();
                foreach (var result in candidate.Features)
                {
                    List<Features> addresses;
                    if (areas.ContainsKey(result.Properties.CityCode))
                    {
                        addresses = areas[result.Properties.CityCode];
                    }
                    else
                    {
                        addresses = new List<Features>();
                    }

                    addresses.Add(result);

                    areas[result.Properties.CityCode] = addresses;
                }

                return areas;
            }
            return null;
        }

        /// <summary>
        /// A null pin is ignored; otherwise the pin's position is centred at the given zoom, 14 by
        /// default.
        /// </summary>
        public void MapPinMove(Xamarin.Forms.GoogleMaps.Pin pin, int zoomLevel = 14)
        {
            if (pin != null)
            {


                MapPinMove(pin.Position.Latitude, pin.Position.Longitude, zoomLevel);
            }
        }

        /// <summary>
        /// Moves the camera at once without animation, going through the same CameraUpdateFactory
        /// call as MoveToLocation.
        /// </summary>
        public void MapPinMove(double latitude, double longitude, int zoomLevel)
        {
            this.MoveCamera(CameraUpdateFactory.NewPositionZoom(new Position(latitude, longitude), zoomLevel));
        }
    }
}
