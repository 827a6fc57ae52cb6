/*
 * Turns geofence entry events into local notifications. OnReceive reads the event and the JSON
 * list of areas carried in the same intent. For each triggered geofence that matches an area, it
 * posts a notification whose tap opens MainActivity with that area's details as extras. Errors and
 * non-entry transitions return without effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.OS;
using AndroidX.Core.App;
using AlreVia.Droid;
using AlreVia.Items;
using Newtonsoft.Json;
using Xamarin.Forms;
using NotificationCompat = AndroidX.Core.App.NotificationCompat;

namespace AlreVia.Droid.Geofencing
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class GeofenceReceiver : BroadcastReceiver
    {
        internal static readonly string CHANNEL_ID = "alrevia_geofence_channel";

        public override void OnReceive(Context context, Intent intent)
        {
            var geofencingEvent = GeofencingEvent.FromIntent(intent);
            if (geofencingEvent.HasError)
            {
                return;
            }

            var geofenceTransition = geofencingEvent.GeofenceTransition;

            if (geofenceTransition == Geofence.GeofenceTransitionEnter)
            {
                Forms.Init(context, new Bundle());
                var triggeredGeofences = geofencingEvent.TriggeringGeofences;
                var notificationList = JsonConvert.DeserializeObject<List<AreaNotification>>(intent.GetStringExtra("list"));
                foreach (var triggerItem in triggeredGeofences)
                {
                    // A trigger matches when its RequestId equals NotifyId as a string, so
                    // geofences must be registered with that id. Unmatched triggers are skipped.
                    var notification = notificationList.Where(x => x.NotifyId.ToString() == triggerItem.RequestId).FirstOrDefault();
                    if (notification != null)
                    {
                        // message is the body with a fixed prefix, while body keeps the plain
                        // text; MainActivity receives both.
                        var message = "【エリア通知】" + notification.Message;
                        var bundle = new Bundle();
                        bundle.PutString("id", notification.NotifyId.ToString());
                        bundle.PutString("message", message);
                        bundle.PutString("title", notification.NotifyName);
                        bundle.PutString("body", notification.Message);
                        bundle.PutString("type", "geofence");
                        bundle.PutString("receiveTime", DateTime.Now.ToString());
                        bundle.PutDouble("latitude", notification.Latitude);
                        bundle.PutDouble("longitude", notification.Longitude);
                        bundle.PutDouble("radius", notification.Radius);
                        var intent2 = new Intent(context, typeof(MainActivity));
                        // ClearTop removes activities above an existing MainActivity in the task
                        // rather than stacking on top of them.
                        intent2.SetFlags(ActivityFlags.ClearTop);
                        intent2.PutExtras(bundle);
                        var stackBuilder = AndroidX.Core.App.TaskStackBuilder.Create(context);
                        stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof(MainActivity)));
                        stackBuilder.AddNextIntent(intent2);
                        // PendingIntents that differ only in extras and share a request code count
                        // as the same one. Without a fresh random code per notification, a later
                        // tap could deliver an earlier area's extras.
                        var pendingIntent = stackBuilder.GetPendingIntent(CreateRandomSeed(), (int)PendingIntentFlags.Mutable);
                        var largeIcon = global::Android.Graphics.BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.icon);
                        var notificationManager = NotificationManager.FromContext(context);
                        // On Android 8 and later the channel must exist before notifying;
                        // CreateChannel skips creation when it already exists.
                        CreateChannel(notificationManager);
                        var style = new NotificationCompat.BigTextStyle();
                            style.BigText(notification.Message);
                        // Priority applies on versions before Android 8; from Android 8 the
                        // channel's importance decides.
                        var builder = new NotificationCompat.Builder(context, CHANNEL_ID)
                            .SetAutoCancel(true)
                            .SetContentIntent(pendingIntent)
                            .SetContentTitle("デジポリス")
                            .SetLargeIcon(largeIcon)
                            .SetSmallIcon(Resource.Drawable.ic_noti_icon)
                            .SetSound(global::Android.Media.RingtoneManager.GetDefaultUri(global::Android.Media.RingtoneType.Notification))
                            .SetContentText(notification.Message)
                            .SetPriority((int)NotificationImportance.High)
                            .SetStyle(style);

                        if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                        {
                            builder.SetChannelId(CHANNEL_ID);
                        }
                        // Because NotifyId is the notification id, a repeat entry into the same
                        // area replaces its earlier notification.
                        notificationManager.Notify(notification.NotifyId, builder.Build());
                    }
                }
            }
        }

        private void CreateChannel(NotificationManager notificationManager)
        {
            // An existing channel is left untouched, since its importance cannot be changed once
            // created.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O && notificationManager.GetNotificationChannel(CHANNEL_ID) == null)
            {
                var debugChannel = new NotificationChannel(CHANNEL_ID, "地域防犯センターからのお知らせ", NotificationImportance.High)
                {
                    Description = "侵入盗等の犯罪発生情報、不審者情報、特殊詐欺被害防止に関する情報、交通重大事故発生情報などを通知します。"
                };
                    notificationManager.CreateNotificationChannel(debugChannel);
            }
        }

        /// <summary>
        /// Turns four cryptographic random bytes into a non-negative int for use as a request code.
        /// </summary>
        private int CreateRandomSeed()
        {
            var bytes = new byte[4];
            using (var generator = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                generator.GetBytes(bytes);
            }
            return Math.Abs(BitConverter.ToInt32(bytes, 0));
        }
    }
}
