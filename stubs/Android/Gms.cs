// Stands in for Google Play services (Android.Gms.Common, .Common.Apis, .Extensions, .Location, .Tasks): the device keeps
// the geofences the app adds and fires their transitions as its location moves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.StandIn;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        internal const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        private static readonly GoogleApiAvailability Shared = new GoogleApiAvailability();

        public static GoogleApiAvailability Instance => Shared;

        /// <summary>
        /// Gives only Success or ServiceMissing, depending on the device setting, whereas Play
        /// services can also report other codes, such as an update being required or the service
        /// being disabled.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) =>
            AndroidDevice.PlayServicesAvailable ? ConnectionResult.Success : ConnectionResult.ServiceMissing;
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
        internal Api(string name)
        {
            Name = name;
        }

        internal string Name { get; }
    }

    /// <summary>A connection to Play services; connecting reports to the callbacks on the main loop.</summary>
    public abstract class GoogleApiClient : Java.Lang.Object
    {
        private readonly List<IConnectionCallbacks> callbacks;
        private readonly List<IOnConnectionFailedListener> failedListeners;

        private GoogleApiClient(List<IConnectionCallbacks> callbacks, List<IOnConnectionFailedListener> failedListeners)
        {
            this.callbacks = callbacks;
            this.failedListeners = failedListeners;
        }

        public void Connect()
        {
            MainLoop.Post(() =>
            {
                if (AndroidDevice.PlayServicesAvailable)
                {
                    callbacks.ForEach(c => c.OnConnected(null));
                }
                else
                {
                    // The failure result carries no error code here, whereas Play services passes
                    // one that tells why the connection failed.
                    failedListeners.ForEach(l => l.OnConnectionFailed(new Android.Gms.Common.ConnectionResult()));
                }
            });
        }

        private sealed class Client : GoogleApiClient
        {
            public Client(List<IConnectionCallbacks> callbacks, List<IOnConnectionFailedListener> failedListeners) : base(callbacks, failedListeners)
            {
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly List<IConnectionCallbacks> callbacks = new List<IConnectionCallbacks>();
            private readonly List<IOnConnectionFailedListener> failedListeners = new List<IOnConnectionFailedListener>();
            private readonly List<Api> apis = new List<Api>();

            public Builder(Context context)
            {
            }

            public Builder AddApi(Api api)
            {
                apis.Add(api);
                return this;
            }

            public Builder AddConnectionCallbacks(IConnectionCallbacks listener)
            {
                callbacks.Add(listener);
                return this;
            }

            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener)
            {
                failedListeners.Add(listener);
                return this;
            }

            /// <summary>
            /// A client is built even when no API was added, whereas Play services' builder throws
            /// in that case.
            /// </summary>
            public GoogleApiClient Build() => new Client(callbacks, failedListeners);
        }

        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(Android.Gms.Common.ConnectionResult result);
        }
    }

    public class Statuses : Java.Lang.Object
    {
        internal Statuses(bool success)
        {
            IsSuccess = success;
        }

        public bool IsSuccess { get; }
    }
}

namespace Android.Gms.Tasks
{
    /// <summary>A pending Play services result.</summary>
    public abstract class Task : Java.Lang.Object
    {
        internal abstract System.Threading.Tasks.Task<object> Result { get; }
    }

    internal sealed class DeviceTask : Task
    {
        private readonly System.Threading.Tasks.Task<object> result;

        public DeviceTask(System.Threading.Tasks.Task<object> result)
        {
            this.result = result;
        }

        internal override System.Threading.Tasks.Task<object> Result => result;
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        public static async Task<TResult> AsAsync<TResult>(this Android.Gms.Tasks.Task task) where TResult : class =>
            (TResult)await task.Result.ConfigureAwait(false);
    }
}

namespace Android.Gms.Location
{
    public static class Geofence
    {
        public const int GeofenceTransitionEnter = 1;
        internal const int GeofenceTransitionExit = 2;
    }

    public interface IGeofence
    {
        string RequestId { get; }
    }

    /// <summary>A circular region with the transitions to report and how long it lasts.</summary>
    internal sealed class ParcelableGeofence : Java.Lang.Object, IGeofence
    {
        public string RequestId { get; set; }
        public int TransitionTypes { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Radius { get; set; }
        public long ExpirationDuration { get; set; } = -1;
    }

    public class GeofenceBuilder : Java.Lang.Object
    {
        private readonly ParcelableGeofence geofence = new ParcelableGeofence();
        private bool hasRegion;

        public GeofenceBuilder()
        {
        }

        /// <summary>The geofence; throws when the id, transitions or region are missing, as Play services does.</summary>
        public IGeofence Build()
        {
            if (geofence.RequestId == null)
            {
                throw new ArgumentException("Request ID not set.");
            }
            if (geofence.TransitionTypes == 0)
            {
                throw new ArgumentException("Transitions types not set.");
            }
            if (!hasRegion)
            {
                throw new ArgumentException("Geofence region not set.");
            }
            return new ParcelableGeofence
            {
                RequestId = geofence.RequestId,
                TransitionTypes = geofence.TransitionTypes,
                Latitude = geofence.Latitude,
                Longitude = geofence.Longitude,
                Radius = geofence.Radius,
                ExpirationDuration = geofence.ExpirationDuration,
            };
        }

        public GeofenceBuilder SetCircularRegion(double latitude, double longitude, float radius)
        {
            geofence.Latitude = latitude;
            geofence.Longitude = longitude;
            geofence.Radius = radius;
            hasRegion = true;
            return this;
        }

        public GeofenceBuilder SetExpirationDuration(long durationMillis)
        {
            geofence.ExpirationDuration = durationMillis;
            return this;
        }

        public GeofenceBuilder SetRequestId(string requestId)
        {
            geofence.RequestId = requestId;
            return this;
        }

        public GeofenceBuilder SetTransitionTypes(int transitionTypes)
        {
            geofence.TransitionTypes = transitionTypes;
            return this;
        }
    }

    public class GeofencingRequest : Java.Lang.Object
    {
        public const int InitialTriggerEnter = 1;
        internal const int InitialTriggerExit = 2;

        private GeofencingRequest(IList<IGeofence> geofences, int initialTrigger)
        {
            Geofences = geofences;
            InitialTrigger = initialTrigger;
        }

        internal IList<IGeofence> Geofences { get; }
        internal int InitialTrigger { get; }

        public class Builder : Java.Lang.Object
        {
            private readonly List<IGeofence> geofences = new List<IGeofence>();
            private int initialTrigger = InitialTriggerEnter | InitialTriggerExit;

            public Builder()
            {
            }

            public Builder AddGeofences(IList<IGeofence> geofences)
            {
                this.geofences.AddRange(geofences);
                return this;
            }

            /// <summary>The request; an empty one throws, as Play services does.</summary>
            public GeofencingRequest Build()
            {
                if (geofences.Count == 0)
                {
                    throw new ArgumentException("No geofence has been added to this request.");
                }
                return new GeofencingRequest(geofences.ToList(), initialTrigger);
            }

            public Builder SetInitialTrigger(int initialTrigger)
            {
                this.initialTrigger = initialTrigger;
                return this;
            }
        }
    }

    /// <summary>Registers geofences with the device; each keeps the pending intent that its transitions send.</summary>
    public class GeofencingClient : Java.Lang.Object
    {
        internal GeofencingClient()
        {
        }

        /// <summary>Fails without the fine location permission, as Play services does.</summary>
        public System.Threading.Tasks.Task AddGeofencesAsync(GeofencingRequest geofencingRequest, PendingIntent pendingIntent)
        {
            if (!AndroidDevice.GrantedPermissions.Contains(Android.Manifest.Permission.AccessFineLocation))
            {
                return System.Threading.Tasks.Task.FromException(new UnauthorizedAccessException("1004: GEOFENCE_INSUFFICIENT_LOCATION_PERMISSION"));
            }
            // The geofences are added and the task completes at once, whereas with Play services
            // the task completes later, once the service has registered them.
            AndroidDevice.AddGeofences(geofencingRequest, pendingIntent);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task RemoveGeofencesAsync(PendingIntent pendingIntent)
        {
            AndroidDevice.RemoveGeofences(pendingIntent);
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }

    /// <summary>The geofence transition that an intent from Play services carries.</summary>
    public class GeofencingEvent : Java.Lang.Object
    {
        internal const string TransitionExtra = "com.google.android.location.intent.extra.transition";
        internal const string GeofencesExtra = "com.google.android.location.intent.extra.geofence_list";

        private GeofencingEvent()
        {
        }

        public int GeofenceTransition { get; private set; } = -1;
        public bool HasError { get; private set; }
        public IList<IGeofence> TriggeringGeofences { get; private set; }

        /// <summary>The event in the intent; an intent without one gives an event with an error.</summary>
        public static GeofencingEvent FromIntent(Intent intent)
        {
            var transition = intent.GetIntExtra(TransitionExtra, -1);
            var ids = intent.ExtrasBundle != null && intent.ExtrasBundle.Values.TryGetValue(GeofencesExtra, out var v) ? v as IGeofence[] : null;
            if (transition == -1 || ids == null)
            {
                return new GeofencingEvent { HasError = true };
            }
            return new GeofencingEvent { GeofenceTransition = transition, TriggeringGeofences = ids.ToList() };
        }
    }

    public static class LocationServices
    {
        private static readonly Android.Gms.Common.Apis.Api LocationApi = new Android.Gms.Common.Apis.Api("LocationServices.API");

        public static Android.Gms.Common.Apis.Api API => LocationApi;

        public static GeofencingClient GetGeofencingClient(Context context) => new GeofencingClient();
    }
}
