/*
 * Runs an alarm screen that a tap switches on and off. Play starts a sound, turns the page red and
 * starts a 200 ms timer that flashes the torch. It may also send a GET request carrying the stored
 * addresses and the current location. Stop undoes all of this, and it also runs when the page
 * disappears. The flag passed to the constructor both stops the request and shows the navigation
 * bar.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using AlreVia.Http;
using AlreVia.Config;
using AlreVia.Service;
using AlreVia.Localization;
using AlreVia.Resources;
using AlreVia.Pages.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;

namespace AlreVia.Pages.Buzzer
{
    /// <summary>
    /// 防犯ブザー
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuzzerPage : BaseContentPage
    {
        /// <summary>
        /// When true, SendMail does nothing; only the second constructor can set it, otherwise it
        /// stays false.
        /// </summary>
        private bool DisabledSendMail;

        private ISound Sound = DependencyService.Get<ISound>();

        private IFlashLight FlashLight = DependencyService.Get<IFlashLight>();

        /// <summary>
        /// A new timer is made on every Play, and it stays null until the first Play.
        /// </summary>
        private FlashLightTimer Timer;

        public BuzzerPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public BuzzerPage(bool disabledSendMail)
        {
            InitializeComponent();
            DisabledSendMail = disabledSendMail;
            // The navigation bar is shown exactly when mail sending is disabled.
            NavigationPage.SetHasNavigationBar(this, disabledSendMail);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Leaving the page silences the alarm and turns the torch off.
            Stop();
        }

        public override void Enter()
        {
            base.Enter();
            DependencyService.Get<IStatusBar>().SetColorTheme(Color.Black, false);
        }

        private void Handle_Clicked(object sender, EventArgs e)
        {
            // Whether the sound is playing, not any field here, decides which way the tap toggles.
            if (Sound.IsPlaying() == true)
            {
                Stop();
            }
            else
            {
                Play();
            }
        }

        private void HandleFlashLight()
        {
            // Each 200 ms tick flips the torch, giving one on-off cycle per 400 ms; a tick after
            // the timer stops forces the torch off.
            if (Timer.IsRunning == true)
            {
                FlashLight.TorchToggle();
            }
            else
            {
                FlashLight.TorchModeOff();
            }
        }

        private void Play()
        {
            Sound.Play("Sounds/buzzer.mp3", 100);
            ContentIcon.Source = "alert_on";
            BackgroundColor = Color.Red;
            State.Text = Translate.Value(nameof(AppResources.BuzzerStateOn));
            StateTouch.Text = Translate.Value(nameof(AppResources.BuzzerStateOnTouch));
            Timer = new FlashLightTimer(TimeSpan.FromMilliseconds(200), HandleFlashLight, true);
            Timer.Start();
            // SendMail is async void, so Play returns without waiting for the location lookup or
            // the request.
            SendMail();
        }

        private void Stop()
        {
            Sound.Stop();
            // The timer is null if Stop runs before any Play, for example when the page disappears
            // unused.
            Timer?.Stop();
            FlashLight.TorchModeOff();
            ContentIcon.Source = "alert_off";
            BackgroundColor = Color.Black;
            State.Text = Translate.Value(nameof(AppResources.BuzzerStateOff));
            StateTouch.Text = Translate.Value(nameof(AppResources.BuzzerStateOffTouch));
        }

        private async void SendMail()
        {
            if (DisabledSendMail == false)
            {
                // "0" coordinates are sent when location sharing is turned off.
                var latitude = "0";
                var longitude = "0";
                var address = new List<string>();
                if (UserSettings.BUZZER_SEND_LOCATION == true)
                {
                    // The location lookup is limited to 3 seconds at medium accuracy.
                    var position = await Functions.GetCurrentLocation(new System.Threading.CancellationTokenSource(), GeolocationAccuracy.Medium, TimeSpan.FromSeconds(3));
                    // Invariant culture keeps the decimal separator a dot, for example "35.5"
                    // rather than "35,5".
                    latitude = position.Latitude.ToString(CultureInfo.InvariantCulture);
                    longitude = position.Longitude.ToString(CultureInfo.InvariantCulture);
                }
                using (var database = new DbBuzzer())
                {
                    // The Digits of every stored entry are collected and later joined with commas.
                    foreach (var item in database.GetItems()) { address.Add(item.Digits); }
                }
                await WebRequest.GetAsync(WebRequest.GetUrl("buzzermail", false), new Dictionary<string, string>
                {
                    ["user_id"] = UserSettings.USER_ID,
                    ["address"] = string.Join(",", address),
                    ["name"] = UserSettings.BUZZER_SEND_NAME,
                    ["latitude"] = latitude,
                    ["longitude"] = longitude,
                    ["type"] = "1"
                });
            }
        }

        protected override async Task<bool> LoadingAsync()
        {
            // There is nothing to load, so this completes at once and reports success.
            await Task.Delay(0);
            return true;
        }
    }
}
