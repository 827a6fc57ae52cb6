/*
 * Settings menu page that shows a loading view when built and swaps in its real layout each time
 * it appears. Tapping a cell opens the matching settings, help or info page. The buzzer page opens
 * only after the user picks the agree option in a caution dialog.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlreVia.Http;
using AlreVia.Localization;
using AlreVia.Pages.Share;
using AlreVia.Pages.Settings;
using System.Threading.Tasks;
using AlreVia.Service;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : BaseContentPage
	{
		protected override async Task<bool> LoadingAsync()
		{
            await Task.Delay(0); // 無い場合はワーニングが出るダミー
            return true;
		}
		public Color BackColor { get; set; } = Color.FromHex("#696969");
		public Color ForeColor { get; set; } = Color.FromHex("#FFFFFF");

		public MenuPage()
		{
			InitializeComponent();

            // Shows the version as "AppVersion(AppBuild)", for example 1.2 and build 34 give
            // "1.2(34)".
            Version.Text = string.Format("{0}({1})", App.MyDevice.AppVersion, App.MyDevice.AppBuild);
            // Shows the Loading view until OnAppearing calls SetContents, which replaces it with
            // Lay.
            Content = Loading;
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
            SetContents();
        }

        public override void Enter()
        {
            base.Enter();
            // Sets the status bar colour each time the page is entered.
            DependencyService.Get<IStatusBar>().SetColorTheme(Color.FromHex("#B3B6B7"), true);
        }

		private void SetContents()
		{
            // Posts the swap to the main thread, so it also works when called off the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Content = Lay;
            });
        }

		void Handle_Tapped(object sender, EventArgs e)
		{
			// The cell's AutomationId picks the target page. An id with no matching case does
			// nothing.
			switch ((sender as ViewCell).AutomationId)
			{
				// 通知設定
				case "push":
                    Navigation.PushAsync(new PushPage());
					break;
				// マイエリア設定
				case "myarea":
                    Navigation.PushAsync(new MyAreaPage());
					break;
				// マイ地点設定
				case "mylocation":
                    Navigation.PushAsync(new MyLocationPage());
					break;
				// エリア通知設定
				case "area":
                    Navigation.PushAsync(new AreaNotificationSettingPage());
					break;
				case "buzzer":
                    // "Close" is the accept button and "Agree" the cancel button, so a false
                    // result means the user agreed. ContinueWith may run off the UI thread, so
                    // navigation is posted back to the main thread.
                    DisplayAlert(Translate.Value("Caution"), Translate.Value("MailCaution"), Translate.Value("Close"), Translate.Value("Agree")).ContinueWith(arg =>
                    {
                        if(!arg.Result){
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Navigation.PushAsync(new BuzzerPage());
                            });
                        }
                    });
					break;
                case "homeEnable":
					Navigation.PushAsync(new ChannelEnablePage());
					break;
                case "homeOrder":
					Navigation.PushAsync(new ChannelOrderPage());
					break;
				case "homeStartUp":
					Navigation.PushAsync(new Settings.StartUp.StartUpPage());
					break;
				// データ移行設定(機種変)
				case "issue":
					Navigation.PushAsync(new ChangeIssuePage());
					break;
				// データ引き継ぎ(機種変)
                case "receive":
                    Navigation.PushAsync(new ChangeExecutionPage());
					break;
				// 使い方
				case "help":
					Navigation.PushAsync(new WebViewPage(
                        Translate.Value("SettingHelp"), WebRequest.GetUrl(string.Format("html/help/help.html?v={0}",App.AppInfo.ResourceVersion.Help), false),false,false));
					break;
				// プライバシーポリシー
				case "policy":
					Navigation.PushAsync(new LocalWebPage(Translate.Value("Policy"), "policy.html"));
					break;
				// このアプリについて
				case "appinfo":
					Navigation.PushAsync(new LocalWebPage(Translate.Value("SettingAppInfo"), "appinfo.html"));
					break;
				// お問い合わせ
				case "contact":
					Navigation.PushAsync(new LocalWebPage(Translate.Value("SettingContact"), "contact.html"));
					break;
			}
		}
	}
}
