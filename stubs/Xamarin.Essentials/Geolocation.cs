// Stand-in for Xamarin.Essentials Geolocation, GeolocationRequest, GeolocationAccuracy and Location:
// the device's location is DeviceHost.Location; without location permission a PermissionException is thrown.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Default,
        Lowest,
        Low,
        Medium,
        High,
        Best
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public TimeSpan Timeout { get; set; }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double? Accuracy { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync()
        {
            CheckPermission();
            return Task.FromResult(DeviceHost.Location);
        }

        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            return GetLocationAsync(request, CancellationToken.None);
        }

        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            // Unlike the real Xamarin.Essentials call, which uses the request's accuracy and
            // timeout to get a fresh fix, this ignores the request and returns DeviceHost.Location
            // at once, which may be null.
            CheckPermission();
            cancelToken.ThrowIfCancellationRequested();
            return Task.FromResult(DeviceHost.Location);
        }

        static void CheckPermission()
        {
            if (DeviceHost.GetPermission(nameof(Permissions.LocationWhenInUse)) != PermissionStatus.Granted)
            {
                throw new PermissionException("LocationWhenInUse permission was not granted: " + DeviceHost.GetPermission(nameof(Permissions.LocationWhenInUse)));
            }
        }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message)
        {
        }
    }
}
