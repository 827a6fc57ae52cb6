/*
 * Serves as the Android entry activity: it initializes Xamarin.Forms and its plugins, requests
 * runtime permissions, registers notification channels and loads the shared App. It also routes
 * incoming intents. A deep link with host "join" passes its path to App.ReceivedJoin, and extras
 * from a tapped notification become geofence, member push or management notifications for
 * NotificationReceiver. Because the activity is SingleTop, later deep links arrive through
 * OnNewIntent and take the same route. After the permission prompt returns, a dialog may offer the
 * app settings screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Widget;
using AlreVia.Config;
using AlreVia.Items;
using AlreVia.Utils;
using FFImageLoading.Forms.Platform;
using Firebase.Messaging;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps.Android;
using Xamarin.Forms.Platform.Android;
namespace AlreVia.Droid
{
    /// <summary>
    /// SingleTop reuses this instance when it is already on top, so a relaunch comes through
    /// OnNewIntent instead of OnCreate; size and orientation changes are handled without recreating
    /// the activity. The splash theme declared here is swapped out at the start of OnCreate.
    /// </summary>
    [Activity(Label = "デジポリス", Icon = "@drawable/icon", Theme = "@style/splashscreen", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryBrowsable, Intent.CategoryDefault }, DataScheme = "peltaria.alrevia", DataHost = "join")]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // These layout resources are assigned before base.OnCreate, where the Forms activity
            // uses them to build its tab bar and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            //テーマ戻す
            SetTheme(Resource.Style.MainTheme);
            CachedImageRenderer.Init(true);
            Popup.Init(this);
          
            Xamarin.FormsGoogleMaps.Init(this, savedInstanceState);
            Firebase.FirebaseApp.InitializeApp(this);
            base.OnCreate(savedInstanceState);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            //Permission取得
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                // Runtime requests only exist from API 23; request code 1 comes back in
                // OnRequestPermissionsResult, which does not check it.
                RequestPermissions(new string[]
                {
                    Android.Manifest.Permission.Camera,
                    Android.Manifest.Permission.AccessFineLocation,
                    Android.Manifest.Permission.AccessCoarseLocation,
                    Android.Manifest.Permission.WriteExternalStorage,
                    Android.Manifest.Permission.ReadExternalStorage,
                    Android.Manifest.Permission.PostNotifications,
                }, 1);
            }
            // Channels are registered before any Forms code runs, so notifications posted from
            // then on have a channel to use.
            CreateChannel();

            LoadApplication(new App());

            // The launching intent is handled only after LoadApplication, so the Forms app is
            // loaded before join or notification handling starts.
            StartUpProccess(this.Intent);
        }


        /// <summary>
        /// 権限処理
        /// </summary>
        /// <param name="requestCode">Request code.</param>
        /// <param name="permissions">Permissions.</param>
        /// <param name="grantResults">Grant results.</param>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwarding to Xamarin.Essentials lets its pending permission requests complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Runs for every result, whatever the request code.
            ShowDialogPermission(permissions);
        }

        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            // Only deep links are handled here; an intent carrying only extras is ignored once the
            // activity already exists.
            if (intent.Data != null)
            {
                StartUpProccess(intent);
            }
        }

        private void StartUpProccess(Android.Content.Intent intent)
        {
            if (intent.Data != null)
            {
                Android.Net.Uri data = intent.Data;
                var host = new System.Uri(data.ToString()).Host.ToLower(); 
                var segments = new System.Uri(data.ToString()).Segments.Skip(1).ToList();
                if (host == "join")
                {
                    string shareId = string.Join("", segments);
                    //招待受信処理
                    App.ReceivedJoin(shareId);
                }

            }
            else if (intent.Extras != null)
            {
                //アプリ起動時にアプリ開けてるなど起動しているときは
                //ここには来ないので受信イベントで受信処理
                //アプリ起動時のみこのＭＡＩＮアクティビティは新規生成される
                string id = intent.GetStringExtra("id");
                //通知から起動した際
                //Intentの中身減らさないとBackから起動するとまた通知が出る
                string type = this.Intent.GetStringExtra("type");
                // type is read before these removals, so the current notification is still handled
                // once.
                this.Intent.RemoveExtra("type");
                this.Intent.RemoveExtra("id");

                // An intent with extras but no type, such as a normal launcher start, stops here.
                if (type == null) return;
                if (type == "geofence")
                {
                    //エリア通知
                    var prefs = Android.App.Application.Context.GetSharedPreferences("pref", FileCreationMode.Private);
                    var prefEditor = prefs.Edit();
                    // The notification id is stored as an int under "geofencing" in the "pref"
                    // preferences; int.Parse throws if id is missing or not numeric.
                    prefEditor.PutInt("geofencing", int.Parse(id));
                    prefEditor.Commit();

                    string message = intent.GetStringExtra("message");
                    string title = intent.GetStringExtra("title");
                    //Body
                    string body = intent.GetStringExtra("body");
                    // Missing coordinates or radius default to 0.
                    double latitude = intent.GetDoubleExtra("latitude", 0);
                    double longitude = intent.GetDoubleExtra("longitude", 0);
                    double radius = intent.GetDoubleExtra("radius", 0);
                    // receiveTime must be parseable by DateTime.Parse when the AreaNotification is
                    // built, or an exception is thrown.
                    string time = intent.GetStringExtra("receiveTime");
                    //アラート表示
                    var areaNotification = new AreaNotification()
                    {
                        Title = title,
                        ResponseDate = DateTime.Parse(time),
                        Message = message,
                        Latitude = latitude,
                        Longitude = longitude,
                        Radius = radius
                    };
                    NotificationReceiver.ReceiveGeofenceNotification(areaNotification);
                }
                else
                {
                    // The message is taken from the activity's own intent and then cleared, just
                    // as type and id were.
                    string message = this.Intent.GetStringExtra("message");
                    this.Intent.RemoveExtra("message");
                    if (type == "member_push")
                    {
                        double latitude = intent.GetDoubleExtra("latitude", 0);
                        double longitude = intent.GetDoubleExtra("longitude", 0);
                        string time = intent.GetStringExtra("receiveTime");
                        // A missing message_type gives a send type of 0, and a missing avatar also
                        // gives 0.
                        int sendType = intent.GetIntExtra("message_type", 0);
                        string nickName = intent.GetStringExtra("nick_name");
                        int avatar = intent.GetIntExtra("avatar", 0);
                        intent.RemoveExtra("latitude");
                        intent.RemoveExtra("longitude");
                        intent.RemoveExtra("receiveTime");
                        intent.RemoveExtra("send_type");
                        intent.RemoveExtra("nick_name");
                        intent.RemoveExtra("avatar");
                        // SendAt is set to the time of handling, and SenderIsMe is NO, which marks
                        // the message as received from another member.
                        var sendMessage = new SendMessage()
                        {
                            NickName = nickName,
                            Avatar = avatar,
                            Latitude = latitude,
                            Longitude = longitude,
                            Message = message,
                            MessageType = type,
                            SendType = sendType,
                            SendId = id,
                            SendAt = DateTime.Now,
                            SenderIsMe = MySendMessage.NO
                        };
                        NotificationReceiver.ReceivedRemoteNotification(sendMessage);
                    }
                    else
                    {
                        //通知を受けたのが管理システムの場合
                        if (!string.IsNullOrEmpty(message) && !string.IsNullOrEmpty(type))
                        {
                            // The management path needs a non-empty message; a notification with a
                            // type but no message is dropped.
                            NotificationReceiver.ReceivedRemoteNotification(message, type, id);
                        }
                    }
                }
            }
        }

        //チャンネル
        private void CreateChannel()
        {
            // A channel that already exists is left unchanged, so edits to a title or sound here
            // do not reach a channel that was created earlier.
            void makeChannel(NotificationManager notificationManager, string channelId, string title, string sound)
            {
                var channel = notificationManager.GetNotificationChannel(channelId);
                if (channel == null)
                {
                    channel = new NotificationChannel(channelId, title, NotificationImportance.High);
                    if (!string.IsNullOrEmpty(sound))
                    {
                        Android.Media.AudioAttributes attributes = new Android.Media.AudioAttributes.Builder()
                          .SetContentType(Android.Media.AudioContentType.Sonification)
                          .SetUsage(Android.Media.AudioUsageKind.Notification)
                          .Build();
                        Android.Net.Uri buzzer = Android.Net.Uri.Parse("android.resource://" + this.PackageName + "/raw/" + sound);
                        channel.SetSound(buzzer, attributes);
                    }
                    notificationManager.CreateNotificationChannel(channel);
                }

            }
            
            // Notification channels exist only from API 26, so older versions skip this block.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                NotificationManager notificationManager = NotificationManager.FromContext(this);
                makeChannel(notificationManager, "default_channel_id", "通知", "");
                makeChannel(notificationManager, "alrevia_fenrinia_channel", "ココ通知", "fenrinia");
                makeChannel(notificationManager, "alrevia_geofence_channel", "エリア通知", "buzzer");
            }
        }

        private void ShowDialogPermission(string[] permissions)
        {
            // Counts the result's permissions that are still denied. Background location is never
            // counted, and the foreground service permission is always counted.
            int deniedCount = 0;
            foreach (var permission in permissions)
            {
                if (permission.Equals(Android.Manifest.Permission.AccessBackgroundLocation)) continue;
                if (this.CheckSelfPermission(permission) == Permission.Denied || permission.Equals(Android.Manifest.Permission.ForegroundService))
                {
                    deniedCount++;
                }
            }
            // The dialog appears only for a user with a stored id and only when every listed
            // permission was counted. With the six requested permissions, all denied gives 6 == 6
            // and the dialog shows; one granted gives 5 and no dialog. A list containing
            // background location can never match.
            if (!string.IsNullOrEmpty(AlreVia.Config.UserSettings.USER_ID) && permissions.Length == deniedCount)
            {
                var message = new System.Text.StringBuilder();
                message.AppendLine("アプリへ許可されている権限がありません。このままアプリを利用すると一部機能が利用できないことがあります。");
                message.AppendLine("権限の設定を確認しますか？");

                var builder = new Android.App.AlertDialog.Builder(this);
                // Not cancelable, so the user has to pick one of the two buttons.
                builder.SetMessage(message.ToString()).SetTitle(this.ApplicationInfo.NonLocalizedLabel).SetCancelable(false);
                builder.SetPositiveButton("はい", (senderAlert, args) =>
                {
                    //アプリ詳細設定
                    this.StartActivity(new Android.Content.Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName)));
                });
                builder.SetNegativeButton("いいえ", (senderAlert, args) =>
                {
                    return;
                });
                // Shown on the UI thread because the permission callback is not required to run
                // there.
                RunOnUiThread(() =>
                {
                    builder.Create().Show();
                });
            }
        }

        public override void OnBackPressed()
        {
            // The popup plugin handles Back first; the base handler runs only through this
            // callback, when no popup takes the press.
            Rg.Plugins.Popup.Popup.SendBackPressed(() =>
            {
                base.OnBackPressed();
            });
        }
    }
}
