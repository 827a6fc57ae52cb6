/*
 * Shows push-notification switches whose values are fetched from and saved to the
 * "register/device" endpoint. LoadingAsync must finish successfully first, because it fills the
 * Settings snapshot that every toggle handler clones. Each toggle change posts a clone with one
 * field changed. The stored snapshot is updated only after a successful response; on failure the
 * switch is flipped back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlreVia.Config;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Localization;
using AlreVia.Pages;
using AlreVia.Views;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PushView : StackLayout
    {
        /// <summary>
        /// Page used to read IsLoading and to show the network error alert.
        /// </summary>
        BaseContentPage Owner { get; set; }
        /// <summary>
        /// Last settings confirmed by the server; null until LoadingAsync succeeds.
        /// </summary>
        SettingsItem Settings { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public PushView()
        {
            InitializeComponent();
            // Handle_SizeChanged removes itself after its first call, so the height is fixed at
            // the first measured size.
            SizeChanged += Handle_SizeChanged;
        }

        /// <summary>
        /// 初期化/所有者設定
        /// </summary>
        /// <param name="owner">Owner</param>
        public PushView(BaseContentPage owner) : this()
        {
            Owner = owner;
        }

        /// <summary>
        /// リサイズ時に高さを指定及びサイズ確定
        /// </summary>
        /// <param name="sender">発生時オブジェクト</param>
        /// <param name="e">イベント引数</param>
        void Handle_SizeChanged(object sender, EventArgs e)
        {
            (sender as View).HeightRequest = (sender as View).Height;
            (sender as View).VerticalOptions = LayoutOptions.Start;
            (sender as View).SizeChanged -= Handle_SizeChanged;
        }

        /// <summary>
        /// Loadingダウンロード
        /// </summary>
        /// <returns>true - 成功, false - 失敗</returns>
        public async Task<bool> LoadingAsync()
        {
            var response = await WebRequest.GetAsync(
                WebRequest.GetUrl("register/device"),
                new Dictionary<string, string>
                {
                    { "user_id", UserSettings.USER_ID }
                });

            SettingsItem settings;
            if (WebRequest.DeserializeObject(response, out settings))
            {
                // プッシュ有効
                PushEnable.On = settings.PushEnable == 1 ? true : false;

                // DeviceTokenとOS種別
                settings.DeviceToken = UserSettings.DEVICE_TOKEN;
                // OS code sent to the server: 1 for iOS, 2 for any other platform.
                settings.OS = Device.RuntimePlatform == Device.iOS ? 1 : 2;

                // 各犯罪種別
                Device.BeginInvokeOnMainThread(() =>
                {
                    PhoneFraud.On = settings.PhoneFraud == 1 ? true : false;
                    Robber.On = settings.Robber == 1 ? true : false;
                    Snatcher.On = settings.Snatcher == 1 ? true : false;
                    PhantomKiller.On = settings.PhantomKiller == 1 ? true : false;
                    SuspiciousPerson.On = settings.SuspiciousPerson == 1 ? true : false;
                });

                // Stored after the switches are queued, so later posts carry the current token and
                // OS.
                Settings = settings;

                return true;
            }

            return false;
        }

        /// <summary>
        /// トグルボタン切り替え時の設定保存
        /// </summary>
        /// <param name="sender">発生時オブジェクト</param>
        /// <param name="e">イベント引数</param>
        async void Handle_OnChanged(object sender, ToggledEventArgs e)
        {
            if (!Owner.IsLoading)
                return;
            
            // Each switch's AutomationId must match a SettingsItem property name, or propertyInfo
            // is null and SetValue throws.
            var toggle = sender as SwitchCell;

            var currentSettings = Settings.Clone();

            var propertyInfo = typeof(SettingsItem).GetProperty(toggle.AutomationId.ToString());
            // The server uses 1 and 0 flags, so a switch turned on sets the property to 1.
            propertyInfo.SetValue(currentSettings, (toggle.On ? 1 : 0));

            currentSettings.UserAgent = App.MyDevice.UserAgent;
            currentSettings.AppVersion = App.MyDevice.AppVersion;

            var response = await WebRequest.PostAsync(
                WebRequest.GetUrl("register/device"),
                JsonConvert.SerializeObject(currentSettings));

            // Settings is not touched here, so it still holds the server's last accepted values.
            if (!WebRequest.CheckResponse(response))
            {
                await Owner.DisplayAlert(
                    Translate.Value("AppName"),
                    Translate.Value("NetworkError"),
                    Translate.Value("OK"))
                .ContinueWith(arg =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Detaching the handler first keeps the reverting flip from posting again;
                        // without it, each revert would start another request.
                        toggle.OnChanged -= Handle_OnChanged;
                        toggle.On = !toggle.On;
                        toggle.OnChanged += Handle_OnChanged;
                    });
                });
            }
            else
            {
                // The same reflected property is copied into the snapshot so the next clone starts
                // from the accepted value.
                propertyInfo.SetValue(Settings, (toggle.On ? 1 : 0));
            }
        }
    }
}
