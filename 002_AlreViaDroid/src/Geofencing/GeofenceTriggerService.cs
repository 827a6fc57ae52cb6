/*
 * Registers enter-only circular geofences with Google Play services for a list of notification
 * areas passed in a start intent. OnCreate builds and connects a GoogleApiClient and obtains the
 * GeofencingClient. OnStartCommand deserializes the "list" extra, skips any area whose NotifyId
 * matches the "geofencing" shared preference, resets that preference to 0, and builds one geofence
 * per remaining area. RunGeofencing then runs on a background task. It first removes whatever was
 * registered under the broadcast PendingIntent, then adds the new request under an equal
 * PendingIntent, so transitions reach GeofenceReceiver with the serialized list attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Android.Util;

using AlreVia.Items;

using Newtonsoft.Json;

namespace AlreVia.Droid.Geofencing
{
    [Service(Exported = false)]
    public class GeofenceTriggerService : IntentService, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
    {
        /// <summary>
        /// Each geofence expires 12 hours after registration: 12 * 60 * 60 * 1000 = 43,200,000 ms,
        /// which is passed to SetExpirationDuration.
        /// </summary>
        const long GEOFENCE_EXPIRATION_IN_HOURS = 12;
        const long GEOFENCE_EXPIRATION_IN_MILLISECONDS = GEOFENCE_EXPIRATION_IN_HOURS * 60 * 60 * 1000;

        /// <summary>
        /// Rebuilt on every start command and read by GetGeofencingRequest when RunGeofencing adds
        /// the fences.
        /// </summary>
        private List<IGeofence> GeofenceList { get; set; }
        /// <summary>
        /// Deserialized from the start intent; GetGeofencePendingIntent serializes it back into the
        /// broadcast extras, so the receiver gets the same list.
        /// </summary>
        private List<AreaNotification> NotificationList { get; set; }
        /// <summary>
        /// Set in OnCreate only when Play services is available; OnStartCommand repeats the
        /// availability check and returns before RunGeofencing can use it.
        /// </summary>
        private GeofencingClient GeofencingClient;
        private GoogleApiClient GoogleApiClient;
        
        public GeofenceTriggerService() : base(nameof(GeofenceTriggerService))
        {
        }
        
        public override void OnCreate()
        {
            base.OnCreate();

            // Without Play services neither client is created, and the service does nothing
            // further here.
            if (!IsGooglePlayServicesAvailable) return;
            
            GoogleApiClient = new GoogleApiClient.Builder(this)
                                       .AddConnectionCallbacks(this)
                                       .AddOnConnectionFailedListener(this)
                                       .AddApi(LocationServices.API)
                                       .Build();
            GoogleApiClient.Connect();
            
            GeofencingClient = LocationServices.GetGeofencingClient(this);
        }
        
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (!IsGooglePlayServicesAvailable)
            {
                // NotSticky means the system does not recreate the service after killing it, so
                // OnStartCommand is not re-entered with a null intent.
                return StartCommandResult.NotSticky;
            }
            
            //通知エリア
            NotificationList = JsonConvert.DeserializeObject<List<AreaNotification>>(intent.GetStringExtra("list"));

            //ジオフェンス作成
            GeofenceList = new List<IGeofence>();
            // The "geofencing" int in the private "pref" file holds a NotifyId to leave out of
            // this registration; when the key is absent, the default 0 excludes only an area whose
            // NotifyId is 0.
            var prefsGeofencing = Application.Context.GetSharedPreferences("pref", FileCreationMode.Private);
            var restart        = prefsGeofencing.GetInt("geofencing", 0);

            // The value is reset to 0 before the fences are built, so the exclusion applies to
            // this one start command only; Commit writes synchronously.
            var editor = prefsGeofencing.Edit();
            editor.PutInt("geofencing", 0);
            editor.Commit();

            // Example: areas with NotifyId 3, 5 and 7 and a stored value of 5 give fences with
            // request ids "3" and "7".
            foreach (var g in NotificationList.Where(x => x.NotifyId != restart))
            {
                GeofenceList.Add(new GeofenceBuilder().SetRequestId(g.NotifyId.ToString())
                                                      .SetTransitionTypes(Geofence.GeofenceTransitionEnter)
                                                      .SetCircularRegion(g.Latitude, g.Longitude, (float)g.Radius)
                                                      .SetExpirationDuration(GEOFENCE_EXPIRATION_IN_MILLISECONDS)
                                                      .Build());
            }

            //重複があるかもしれないので一旦削除
            _ = Task.Run(async () => await RunGeofencing());
            // Returns at once; the removal and add continue on a thread-pool task that is not
            // awaited.
            return StartCommandResult.NotSticky;
        }

        private async Task<bool> RunGeofencing()
        {
            // Removal comes first, so ids registered by an earlier start command do not remain
            // next to the new set; both calls build the PendingIntent the same way, so they
            // address the same registration.
            await GeofencingClient.RemoveGeofencesAsync(GetGeofencePendingIntent());
            await GeofencingClient.AddGeofencesAsync(GetGeofencingRequest(), GetGeofencePendingIntent());
            return true;
        }

        private GeofencingRequest GetGeofencingRequest()
        {
            var builder = new GeofencingRequest.Builder();
            // InitialTriggerEnter fires an enter event at once for any fence the device is already
            // inside when it is added.
            builder.SetInitialTrigger(GeofencingRequest.InitialTriggerEnter);
            builder.AddGeofences(GeofenceList);
            return builder.Build();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnHandleIntent(Intent intent)
        {
        }

        public void OnConnected(Bundle connectionHint)
        {
        }

        public void OnConnectionSuspended(int i)
        {
        }

        public void OnDisconnected()
        {
        }

        public void OnAddGeofencesResult(int statusCode, string[] geofenceRequestIds)
        {
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
        }

        /// <summary>
        /// Queried again on each access; any result other than ConnectionResult.Success counts as
        /// unavailable and is logged at error level.
        /// </summary>
        bool IsGooglePlayServicesAvailable
        {
            get
            {
                int queryResult = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);

                if (queryResult == ConnectionResult.Success)
                {
                    if (Log.IsLoggable("ExampleGeofencingApp", LogPriority.Debug))
                    {
                        Log.Debug("ExampleGeofencingApp", "Google Play services is available");
                    }
                    return true;
                }
                else
                {
                    Log.Error("ExampleGeofencingApp", "Google Play services is unavailable");
                    return false;
                }
            }
        }

        /// <summary>
        /// Request code 0 with UpdateCurrent, so the extras carry the current list. Per PendingIntent matching rules, it matches the
        /// existing broadcast, so the removal and the add refer to the same registration.
        /// </summary>
        private PendingIntent GetGeofencePendingIntent()
        {
            var intent = new Intent(this, typeof(GeofenceReceiver));
            intent.PutExtra("list", JsonConvert.SerializeObject(NotificationList));
            return PendingIntent.GetBroadcast(this, 0, intent, PendingIntentFlags.Mutable | PendingIntentFlags.UpdateCurrent);
        }

        public void HandleResult(Statuses status)
        {
            if (status.IsSuccess)
            {
                Log.Debug("ExampleGeofencingApp", "GeofencesAdded");
            }
            else
            {
                Log.Debug("ExampleGeofencingApp", "GeofencesERR");
            }
        }
    }
}
