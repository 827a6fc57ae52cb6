/*
 * Handles each incoming Firebase message in two steps. First it appends a SendMessage record to
 * the JSON list kept under Constants.SAVE_KEY, then it posts a notification that opens
 * MainActivity with the message data as extras. Numeric fields are parsed once up front and used
 * for both the record and the notification, so a missing or unparsable value becomes 0 in both.
 * The title comes from the notification part of the message when there is one, and from the data
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using AlreVia.Items;
using Firebase.Messaging;
using Newtonsoft.Json;
using NotificationCompat = AndroidX.Core.App.NotificationCompat;

namespace AlreVia.Droid.Service
{
    /// <summary>
    /// プッシュ受信：受信したメッセージを PUSH_SAVE_DATA に追加し、タップで MainActivity.StartUpProccess に渡る通知を出す
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class PushMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            // Local helper: an absent key gives null instead of throwing, and TryParse then turns
            // that null into 0.
            string Value(string key) => message.Data.TryGetValue(key, out var value) ? value : null;
            // Invariant culture keeps the dot as the decimal separator on any device language, so
            // "35.68" parses as 35.68 even where the locale writes 35,68.
            double.TryParse(Value("latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude);
            double.TryParse(Value("longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude);
            int.TryParse(Value("message_type"), out var sendType);
            int.TryParse(Value("avatar"), out var avatar);
            var type = Value("type");
            var title = message.GetNotification()?.Title ?? Value("title");

            //受信履歴へ (管理システム send_type 0 / ココ通知 1～)
            var store = new PushExtentionService();
            Functions.DeserializeObject(store.GetString(Constants.SAVE_KEY), out List<SendMessage> saved);
            // A null result is replaced with an empty list, so the first message starts the
            // history.
            saved = saved ?? new List<SendMessage>();
            saved.Add(new SendMessage()
            {
                SendId = Value("id"),
                UserId = Value("user_id"),
                NickName = Value("nick_name"),
                Avatar = avatar,
                Message = Value("message"),
                MessageType = type,
                Latitude = latitude,
                Longitude = longitude,
                SendType = sendType,
                SendAt = DateTime.Now,
                Title = title,
            });
            // The whole list is written back on every message, so it grows by one entry each time
            // and nothing here trims it.
            store.SetString(Constants.SAVE_KEY, JsonConvert.SerializeObject(saved));

            //通知
            var bundle = new Bundle();
            foreach (var pair in message.Data)
            {
                // Copies every data key as a string first. The four numeric keys below then
                // overwrite their entries, so they reach MainActivity as a double or int instead
                // of the original text.
                bundle.PutString(pair.Key, pair.Value);
            }
            bundle.PutDouble("latitude", latitude);
            bundle.PutDouble("longitude", longitude);
            bundle.PutInt("message_type", sendType);
            bundle.PutInt("avatar", avatar);
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop closes any activities above an existing MainActivity in the task when the
            // notification is opened.
            intent.SetFlags(ActivityFlags.ClearTop);
            intent.PutExtras(bundle);
            var stackBuilder = AndroidX.Core.App.TaskStackBuilder.Create(this);
            stackBuilder.AddNextIntent(intent);
            // A random request code keeps each pending intent distinct, so a later message does
            // not reuse an earlier pending intent and its extras.
            var pendingIntent = stackBuilder.GetPendingIntent(new Random().Next(), (int)PendingIntentFlags.Mutable);
            // Only messages whose type is "member_push" use the separate channel; any other or
            // missing type goes to the default one.
            var channelId = type == "member_push" ? "alrevia_fenrinia_channel" : "default_channel_id";
            var builder = new NotificationCompat.Builder(this, channelId)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent)
                .SetContentTitle(title ?? AlreVia.Localization.Translate.Value("AppName"))
                .SetSmallIcon(Resource.Drawable.ic_noti_icon)
                .SetContentText(Value("message"))
                .SetPriority((int)NotificationImportance.High);
            // A new random id for each notification gives each message its own entry instead of
            // replacing the previous one.
            NotificationManager.FromContext(this).Notify(new Random().Next(), builder.Build());
        }
    }
}
