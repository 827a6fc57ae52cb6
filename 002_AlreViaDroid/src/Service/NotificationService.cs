/*
 * Registers for push notifications with Firebase. With no stored device token it fetches the
 * instance token in the background and stores it, returning without subscribing; once a token
 * exists, it subscribes to the all topic.
 */
using Android.Gms.Extensions;
using AlreVia.Service;
using Firebase.Iid;
using Firebase.Messaging;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.NotificationService))]
namespace AlreVia.Droid.Service
{
    public class NotificationService : INotification
    {
        public void Register()
        {
            if (string.IsNullOrEmpty(Config.UserSettings.DEVICE_TOKEN))
            {
                // Runs without being awaited, so Register returns before the token is saved.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await Config.UserSettings.ChangeDeviceToken((await FirebaseInstanceId.Instance.GetInstanceId().AsAsync<IInstanceIdResult>()).Token);
                });
                return;
            }

            FirebaseMessaging.Instance.SubscribeToTopic("all");
        }
    }
}
