// Stands in for the Firebase SDK (Firebase, Firebase.Iid, Firebase.Messaging): the device's push token, topic
// subscriptions, and the messaging service that the device hands incoming messages to.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.StandIn;

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        private FirebaseApp()
        {
        }

        internal static FirebaseApp DefaultApp { get; private set; }

        /// <summary>Initialises the default app once; later calls give the same app.</summary>
        public static FirebaseApp InitializeApp(Android.Content.Context context)
        {
            DefaultApp ??= new FirebaseApp();
            return DefaultApp;
        }
    }
}

namespace Firebase.Iid
{
    public interface IInstanceIdResult
    {
        string Token { get; }
    }

    internal sealed class InstanceIdResult : Java.Lang.Object, IInstanceIdResult
    {
        public InstanceIdResult(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class FirebaseInstanceId : Java.Lang.Object
    {
        private static readonly FirebaseInstanceId Shared = new FirebaseInstanceId();

        public static FirebaseInstanceId Instance
        {
            get
            {
                if (Firebase.FirebaseApp.DefaultApp == null)
                {
                    throw new System.InvalidOperationException("Default FirebaseApp is not initialized in this process.");
                }
                return Shared;
            }
        }

        /// <summary>The device's push token, fetched in the background.</summary>
        public Android.Gms.Tasks.Task GetInstanceId() =>
            new Android.Gms.Tasks.DeviceTask(Task.Run(() => (object)new InstanceIdResult(AndroidDevice.FcmToken)));
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        private static readonly FirebaseMessaging Shared = new FirebaseMessaging();

        public static FirebaseMessaging Instance => Shared;

        public Android.Gms.Tasks.Task SubscribeToTopic(string topic)
        {
            lock (AndroidDevice.Topics)
            {
                AndroidDevice.Topics.Add(topic);
            }
            return new Android.Gms.Tasks.DeviceTask(Task.FromResult<object>(null));
        }
    }

    /// <summary>The app's receiver of push messages.</summary>
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    /// <summary>A data message: its sender and data. The device delivers data messages only, so it has no notification part.</summary>
    public class RemoteMessage : Java.Lang.Object
    {
        internal RemoteMessage(string from, IDictionary<string, string> data)
        {
            From = from;
            Data = new Dictionary<string, string>(data);
        }

        public IDictionary<string, string> Data { get; }
        public string From { get; }

        public Notification GetNotification() => null;

        public class Notification : Java.Lang.Object
        {
            public string Title { get; }
        }
    }
}
