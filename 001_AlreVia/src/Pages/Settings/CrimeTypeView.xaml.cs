/*
 * Shows crime-type switches for this device's alert settings, loads them from the
 * "register/device" endpoint and posts changes back. LoadingAsync fetches the current user's
 * settings, sets each switch on the main thread and keeps the result in Settings. Handle_OnChanged
 * posts a modified copy and writes the change into Settings only after the server accepts it.
 * LoadingAsync must succeed before a toggle is handled, because the handler copies Settings.
 */
using System;

using AlreVia.Items;
using Xamarin.Forms;
using System.Threading.Tasks;
using AlreVia.Http;
using Newtonsoft.Json;

namespace AlreVia.Pages.Settings
{
    public partial class CrimeTypeView : StackLayout
    {
        private BaseContentPage Owner { set; get; }
        private SettingsItem Settings { set; get; }

        public CrimeTypeView()
        {
            InitializeComponent();
            SizeChanged += Handle_SizeChanged;
        }

        public CrimeTypeView(BaseContentPage owner) : this()
        {
            Owner = owner;
        }

        /// <summary>
        /// Fixes the height at the first measured size and then unsubscribes, so this runs once and
        /// later size changes are not tracked.
        /// </summary>
        private void Handle_SizeChanged(object sender, EventArgs e)
        {
            (sender as VisualElement).HeightRequest = (sender as View).Height;
            (sender as View).VerticalOptions = LayoutOptions.Start;
            (sender as VisualElement).SizeChanged -= Handle_SizeChanged;
        }

        public async Task<bool> LoadingAsync()
        {
            string apiResult = await WebRequest.GetAsync(WebRequest.GetUrl("register/device", false), new System.Collections.Generic.Dictionary<string, string>()
            {
                {"user_id", Config.UserSettings.USER_ID}
            });

            if (WebRequest.DeserializeObject(apiResult, out SettingsItem settings))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Only the value 1 turns a switch on; any other value leaves it off.
                    PhoneFraud.On = (settings.PhoneFraud == 1);
                    Robber.On = (settings.Robber == 1);
                    Snatcher.On = (settings.Snatcher == 1);
                    PhantomKiller.On = (settings.PhantomKiller == 1);
                    SuspiciousPerson.On = (settings.SuspiciousPerson == 1);
                });
                Settings = settings;
                return true;
            }

            return false;
        }

        private async void Handle_OnChanged(object sender, ToggledEventArgs e)
        {
            // Toggles are ignored while Owner.IsLoading is false.
            if (!Owner.IsLoading)
                return;

            SwitchCell toggle = sender as SwitchCell;
            // The change goes into a clone, so a failed post leaves Settings as it was.
            SettingsItem settings = Settings.Clone();
            // The switch's AutomationId must match a SettingsItem property name, such as "Robber".
            System.Reflection.PropertyInfo settingsProperty = typeof(SettingsItem).GetProperty(toggle.AutomationId);
            settingsProperty.SetValue(settings, toggle.On ? 1 : 0);
            settings.UserAgent = App.MyDevice.UserAgent;
            settings.AppVersion = App.MyDevice.AppVersion;

            if (!WebRequest.CheckResponse(await WebRequest.PostAsync(WebRequest.GetUrl("register/device", false), JsonConvert.SerializeObject(settings))))
            {
                await Owner.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("NetworkError"), Localization.Translate.Value("OK")).ContinueWith((arg) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The handler is detached while the switch is reverted, so the revert does
                        // not post again.
                        toggle.OnChanged -= Handle_OnChanged;
                        toggle.On = !toggle.On;
                        toggle.OnChanged += Handle_OnChanged;
                    });
                });
            }
            else
            {
                // The toggle is recorded in the cached Settings only after the server accepts it.
                settingsProperty.SetValue(Settings, toggle.On ? 1 : 0);
            }
        }
    }
}
