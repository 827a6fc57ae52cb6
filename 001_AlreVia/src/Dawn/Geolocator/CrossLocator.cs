using System;
using Xamarin.Essentials;

namespace Dawn.Geolocator
{
    /// <summary>
    /// Cross locator.
    /// </summary>
    /// <Docs>Geolocation helper</Docs>
    public static class CrossLocator
    {
        /// <summary>
        /// Static wrapper over Xamarin.Essentials. The position methods catch every exception and
        /// report failure as null, so callers must check for null instead of catching.
        /// </summary>
        public static class Core
        {
            /// <summary>
            /// Gets a value indicating if geolocation is available on device
            /// </summary>
            public static bool IsGeolocationAvailable => true; // Essentials xamarin.essentials

            /// <summary>
            /// Gets if geolocation is enabled on device
            /// </summary>
            /// <Docs>true if geolocation is enabled on the device and false if not</Docs>
            public static bool IsGeolocationEnabled => Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>().Result == PermissionStatus.Granted; // Essentials xamarin.essentials

            /// <summary>
            /// Requests the neceesary permisisions when in use
            /// </summary>
            public static async System.Threading.Tasks.Task<bool> RequestPermissions()
            {
                // Checking first returns early when permission is already granted, so the user is
                // prompted only when it is not.
                if (await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>() == PermissionStatus.Granted) // Essentials xamarin.essentials
                    return true;
                else
                {
                    // Only Granted counts; any other status from the prompt yields false.
                    return (await Permissions.RequestAsync<Permissions.LocationWhenInUse>()) == PermissionStatus.Granted; // Essentials xamarin.essentials
                }
            }

            /// <summary>
            /// Retrieves the last known position on the device
            /// </summary>
            public static async System.Threading.Tasks.Task<Position> GetLastKnownLocationAsync()
            {
                try
                {
                    // Returns a cached fix without taking a new reading, so it may be old;
                    // Essentials gives null when none is cached.
                    Location lastKnownLocation = await Geolocation.GetLastKnownLocationAsync(); // Essentials xamarin.essentials
                    if (lastKnownLocation != null)
                        return new Position(lastKnownLocation.Latitude, lastKnownLocation.Longitude);
                }
                catch (FeatureNotSupportedException)
                {
                    // Handle not supported on device exception
                }
                catch (FeatureNotEnabledException)
                {
                    // Handle not enabled on device exception
                }
                catch (PermissionException)
                {
                    // Handle permission exception
                }
                catch (Exception)
                {
                    // Unable to get location
                }
                // Null covers both "no cached fix" and every caught exception; the caller cannot
                // tell which.
                return null;
            }

            /// <summary>
            /// Gets the current position on the device async
            /// </summary>
            /// <param name="timeout">Defines the timeout of the request</param>
            /// <param name="accuracy">Desired accuracy of the request</param>
            /// <returns>The position, or null if it could not be obtained</returns>
            public static async System.Threading.Tasks.Task<Position> GetPositionAsync(TimeSpan timeout, GeolocationAccuracy accuracy = GeolocationAccuracy.Medium)
            {
                try
                {
                    // The request waits at most the given timeout for a fix.
                    var request = new GeolocationRequest(accuracy, timeout); // Essentials xamarin.essentials
                    var cancelToken = new System.Threading.CancellationTokenSource();
                    Location location = await Geolocation.GetLocationAsync(request, cancelToken.Token); // Essentials xamarin.essentials
                    if (location != null)
                        return new Position(location.Latitude, location.Longitude);
                }
                catch (FeatureNotSupportedException)
                {
                    // Handle not supported on device exception
                }
                catch (FeatureNotEnabledException)
                {
                    // Handle not enabled on device exception
                }
                catch (PermissionException)
                {
                    // Handle permission exception
                }
                catch (Exception)
                {
                    // Unable to get location
                }
                // Null means no fix within the timeout, or any caught failure such as denied
                // permission or disabled location.
                return null;
            }
        }
    }

    /// <summary>
    /// Position event args.
    /// </summary>
    public class PositionEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PositionEventArgs"/> class.
        /// </summary>
        /// <param name="position">Position.</param>
        public PositionEventArgs(Position position)
        {
            // Guarantees that Position is never null for handlers.
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }
            Position = position;
        }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>The position.</value>
        public Position Position { get; private set; }
    }

    /// <summary>
    /// Geolocation exception.
    /// </summary>
    public class GeolocationException : Exception
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="GeolocationException"/> class.
        /// </summary>
        /// <param name="error">Error.</param>
        public GeolocationException(GeolocationError error)
            : base($"A geolocation error occured: {error}")
        {
            // Rejects values cast from an integer that match no GeolocationError member.
            if (!Enum.IsDefined(typeof(GeolocationError), error))
            {
                throw new ArgumentException($"{nameof(error)} is not a valid GelocationError member", nameof(error));
            }
            Error = error;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeolocationException"/> class.
        /// </summary>
        /// <param name="error">Error.</param>
        /// <param name="innerException">Inner exception.</param>
        public GeolocationException(GeolocationError error, Exception innerException)
            : base($"A geolocation error occured: {error}", innerException)
        {
            // Same member check as the single-argument constructor.
            if (!Enum.IsDefined(typeof(GeolocationError), error))
            {
                throw new ArgumentException($"{nameof(error)} is not a valid GelocationError member", nameof(error));
            }
            Error = error;
        }


        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <value>The error.</value>
        public GeolocationError Error
        {
            // Assigned only in the constructors, after validation.
            get;
            private set;
        }
    }

    /// <summary>
    /// Position error event arguments.
    /// </summary>
    public class PositionErrorEventArgs : EventArgs
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionErrorEventArgs"/> class.
        /// </summary>
        /// <param name="error">Error.</param>
        public PositionErrorEventArgs(GeolocationError error)
        {
            // Unlike GeolocationException, there is no member check here, so any value is stored.
            Error = error;
        }


        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <value>The error.</value>
        public GeolocationError Error
        {
            get;
            private set;
        }
    }
}
