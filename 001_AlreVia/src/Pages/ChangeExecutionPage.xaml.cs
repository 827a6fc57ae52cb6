/*
 * Moves an account onto this device using the change id and password the user enters, after the
 * user confirms. The values are posted to the server. On a successful reply the code switches the
 * stored user id, applies any returned level and points, and posts a reset with this device's
 * platform, id and user agent. It then returns the app to normal mode. A rejected or unreadable
 * reply goes to Ng, which counts failures and, from the third, leaves for the root page.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using AlreVia.Config;
using AlreVia.Items;
using AlreVia.Http;
using Xamarin.Forms.Xaml;
using AlreVia.IncoPoint;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangeExecutionPage : BaseContentPage
	{
		/// <summary>
		/// Failures on this page instance; it is never reset, so once two attempts have failed
		/// every later failure pops to root.
		/// </summary>
		int NgCounter = 0;

		public ChangeExecutionPage()
		{
			InitializeComponent();
		}

		async void Handle_Clicked(object sender, EventArgs e)
		{
			// Whitespace-only input passes this check but is trimmed to empty before posting.
			if (string.IsNullOrEmpty(Entry1.Text) || string.IsNullOrEmpty(Pass1.Text))
			{
				await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("SettingChangeInputError"), Localization.Translate.Value("OK"),Localization.Translate.Value("Cancel"));
				return;
			}
			if (!await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("SettingChangeExecuteQuestion"), Localization.Translate.Value("OK"), Localization.Translate.Value("Cancel")))
			{
				return;
			}
			
			Device.BeginInvokeOnMainThread(()=>{
				return;
			});
			DeviceChange changeInfo;
			var result = await WebRequest.PostAsync(WebRequest.GetUrl("changedevice/change", false), new Dictionary<string, string>
			{
				{ "change_id", Entry1.Text.Trim() },
				{ "change_pass", Pass1.Text.Trim() },
			});
			// A reply that cannot be deserialized is handled like a rejected change.
			if (WebRequest.DeserializeObject(result, out changeInfo))
			{
				if (changeInfo.Result)
				{
					// Runs before the reset post below, which reads UserSettings.USER_ID.
					UserSettings.ChangeUserId(changeInfo.Id);
					// インコポイントがあれば加算してください
					if (changeInfo.Point != 0 && changeInfo.Level != 0)
					{
                        // Skipped unless both are nonzero; level 3 with 0 points adds nothing.
                        Controller.ChangeDevice(changeInfo.Level, changeInfo.Point);
                    }
					// The reply is ignored, so completion is reported regardless.
					await WebRequest.PostAsync(WebRequest.GetUrl("changedevice/reset", false), new Dictionary<string, string>
					{
						{ "os", Device.RuntimePlatform },
						{ "id", UserSettings.USER_ID },
						{ "ua", App.MyDevice.UserAgent },
					});

					Device.BeginInvokeOnMainThread(async () =>
					{
						await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"),"機種変更処理が完了しました。", "OK");
						App.ChangeNormalMode();
					});
					return;
				}
				else
				{
					Ng();
				}
			}
			else
			{
				Ng();
			}
		}
		void Ng()
		{
			NgCounter++;
			Device.BeginInvokeOnMainThread(() =>
			{
				// Counts 1 and 2 show the retry message; the third failure shows the final message
				// and returns to root.
				if (NgCounter > 2)
				{
					Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("SettingChangeExecutingFailure2"), Localization.Translate.Value("OK"));
					Navigation.PopToRootAsync();
					return;
				}
				Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("SettingChangeExecutingFailure"), Localization.Translate.Value("OK"));
				return;
			});
		}
	}
}
