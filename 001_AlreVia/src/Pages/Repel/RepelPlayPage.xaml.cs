/*
 * Shows a modal alarm page that plays a sound and, unless in test mode, sends a notification
 * request with an optional location to a list of stored addresses. Play records the state,
 * subscribes to app sleep, starts the sound and starts SendMail without awaiting it. A tap, the
 * back button or the app going to sleep all run the same handler, which stops the sound and torch
 * and closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AlreVia.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace AlreVia.Pages.Repel
{
    public partial class RepelPlayPage : BaseContentPage
    {
        /// <summary>
        /// 通知サウンド
        /// </summary>
        readonly Service.ISound Sound = DependencyService.Get<Service.ISound>();

        /// <summary>
        /// ライト
        /// </summary>
        readonly Service.IFlashLight FlashLight = DependencyService.Get<Service.IFlashLight>();

        /// <summary>
        /// テストモード
        /// </summary>
        bool IsTestMode;

        /// <summary>
        /// Holds the sound file name passed to Play.
        /// </summary>
        string SoundFile;

        /// <summary>
        /// 警告
        /// </summary>
        public RepelPlayPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 再生
        /// </summary>
        public void Play(string img, string soundFile, bool isSilent, bool isTestMode)
        {
            // Must be set before SendMail runs, because SendMail reads it to skip the request.
            IsTestMode = isTestMode;

            // Suspending the app stops the alarm through the same handler as a tap; any earlier
            // subscription is removed first, so each Play call keeps a single subscription.
            App.Sleep -= Handle_Clicke_Repel;
            App.Sleep += Handle_Clicke_Repel;
            StateIcon.Source = img ?? "";
            SoundFile = soundFile;

            // 音を再生する
            Sound.Play(SoundFile, 100);

            // メール送信
            SendMail();
        }

        async void SendMail()
        {
            if (IsTestMode)
            {
                return;
            }

            // These "0" coordinates are sent when location sharing is off or permission is not
            // granted.
            var lat = "0";
            var lng = "0";

            if (Config.UserSettings.BUZZER_SEND_LOCATION)
            {
                if (await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>() == PermissionStatus.Granted)
                {
                    // The location lookup uses medium accuracy and is capped at three seconds.
                    var p = await Functions.GetCurrentLocation(new System.Threading.CancellationTokenSource(), GeolocationAccuracy.Medium, TimeSpan.FromSeconds(3));
                    // InvariantCulture keeps a dot as the decimal separator, so a value is sent as
                    // 35.68 and not as 35,68.
                    lat = p.Latitude.ToString(CultureInfo.InvariantCulture);
                    lng = p.Longitude.ToString(CultureInfo.InvariantCulture);
                }
            }

            // The Digits value of each stored buzzer item is joined with commas into the address
            // parameter.
            var mail_addreses = new List<string>();
            using (var db = new Pages.Settings.DbBuzzer())
            {
                foreach (var a in db.GetItems())
                {
                    mail_addreses.Add(a.Digits);
                }
            }

            await WebRequest.GetAsync(WebRequest.GetUrl("buzzermail", false), new Dictionary<string, string>()
            {
                {"user_id", Config.UserSettings.USER_ID },
                {"address", string.Join(",", mail_addreses) },
                {"name", Config.UserSettings.BUZZER_SEND_NAME },
                {"latitude", lat},
                {"longitude", lng},
                {"type", "2" },
            });
        }

        void Handle_Clicke_Repel(System.Object sender, EventArgs e)
        {
            // Unsubscribing here stops a later app sleep from running this handler again for a
            // closed page.
            App.Sleep -= Handle_Clicke_Repel;
            Sound?.Stop();
            FlashLight.TorchModeOff();
            Navigation.PopModalAsync(false);
        }

        protected override bool OnBackButtonPressed()
        {
            // A back press goes through the same shutdown path; returning true cancels the default
            // back navigation, since the handler already pops the modal.
            Handle_Clicke_Repel(null, null);
            return true;
        }
    }
}
