/*
 * Settings page that shows and changes the stored area-notification preference. The constructor
 * sets the switch from the saved setting. On Android below version 10 it also replaces the notice
 * label text. Toggling the switch saves the new value, then runs app loading when on, or passes an
 * empty area list to the geofence service when off.
 */
using AlreVia.Service;
using AlreVia.Views;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AreaNotificationSettingPage : BaseContentPage
    {
        public AreaNotificationSettingPage()
        {
            InitializeComponent();

            AreaNotificationSwitch.On = Config.UserSettings.IS_ARROWED_AREA_NOTIFICATION;

            // The "Android" prefix is stripped before parsing, so "Android9" gives 9 and takes
            // this branch; an unparsable version skips it.
            if (Device.RuntimePlatform.Equals("Android") &&
                double.TryParse(App.MyDevice.Version.Replace("Android", ""), out double OsVersion) &&
                OsVersion < 10)
            {
                AreaNoticeLabel.Text = "エリア通知を利用するには、受信設定に加えて、位置情報の権限を許可する必要があります。";
            }
        }

		protected async override Task<bool> LoadingAsync()
        {
			return true;
        }

        async void Handle_OnChanged(object sender, ToggledEventArgs e)
        {
            // The value is saved first so the check below reads the new setting.
            Config.UserSettings.ChangeIsArrowedAreaNotification(((CustomSwitchCell)sender).On);
            if (Config.UserSettings.IS_ARROWED_AREA_NOTIFICATION)
            {
                await App.LoadingAsync(true);
            }
            else
            {
                DependencyService.Get<IGeofence>()
                    .StartGeofence(new List<Items.AreaNotification>());
            }
        }

        void Handle_Clicked(object sender, EventArgs e)
        {
            // When RunPossible returns false the settings screen is not opened.
            if (!App.Processing.RunPossible()) { return; }
            DependencyService.Get<IOpenSettings>().OpenSettings();
        }
    }
}
