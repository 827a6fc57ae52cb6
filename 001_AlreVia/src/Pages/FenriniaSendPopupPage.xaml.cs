/*
 * Shows members, newest update first, for the user to tick as receivers of a location notice
 * carrying the coordinates given to the constructor. The select-all, clear-all and per-item check
 * handlers change IsChecked flags and then recount into SelectedCount. The send handler gathers
 * the ticked members, asks for confirmation and calls SendMessage, which posts one JSON payload,
 * shows the outcome, then stores the sent members and the message locally and calls
 * App.OnChangeSendPush.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Services;

using AlreVia.Config;
using AlreVia.Items;
using AlreVia.Http;
using AlreVia.Localization;
using AlreVia.LocalDatabase;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FenriniaSendPopupPage
	{
		ObservableCollection<MemberCall> MemberCallList;

		int sendType;
		
		double lat;
		double lon;
		
		public FenriniaSendPopupPage(ObservableCollection<MemberCall> list, int type, double lat, double lon)
		{
			InitializeComponent();
			sendType = type;
			
			this.lat = lat;
			this.lon = lon;
			
			// A new sorted collection is built, so order changes in the caller's list do not show
			// here, while ticking still changes the shared MemberCall objects.
			MemberCallList = new ObservableCollection<MemberCall>(list.OrderByDescending(x => x.UpdatedAt));
			
			BindableLayout.SetItemsSource(MemberList, MemberCallList);
			
			// The total is set once here; only SelectedCount is refreshed later.
			TotalMemberCount.Text = MemberCallList.Count.ToString();
			
			// Counts items already ticked when passed in.
			ChangeMemberCounter();
		}
		
	    protected async void Handle_Clicked_Send(object sender, EventArgs e)
		{
			var saveItems = new List<FenriniaSentMember>();
			
			// An empty list stops here before any payload is built.
			if(MemberCallList.Count <= 0)
			{
				await Application.Current.MainPage.DisplayAlert("ココ通知", Translate.Value("MemberNotFound"), "OK");
				return;
			}
			
			List<string> members = new List<string>();
			
			// IDs and display details are added in the same pass, so both lists keep the same
			// order and length.
			foreach(var item in MemberCallList)
			{
				if(item.IsChecked)
				{
					members.Add(item.UserId);
					
					saveItems.Add(new FenriniaSentMember{
						UserId = item.UserId,
						NickName = item.NickName,
						Avatar = item.Avatar.ToString()
					});
				}
			}
			
			// With nothing ticked, only an alert is shown and its answer is ignored.
			if(members.Count == 0)
			{
				await Application.Current.MainPage.DisplayAlert("ココ通知", "送信先が選択されていません。", Translate.Value("OK"), Translate.Value("Cancel"));
			}
			else if(await Application.Current.MainPage.DisplayAlert("ココ通知", "選択したメンバーに位置情報を通知します。よろしいですか。", Translate.Value("OK"), Translate.Value("Cancel")))
			{
				// SendMessage returns false only when an exception is thrown; a server reply other
				// than OK still returns true.
				if(await SendMessage(members, saveItems, sendType, lat, lon))
				{
					if(PopupNavigation.Instance.PopupStack.Count > 0)
					{
						Device.BeginInvokeOnMainThread(async() =>
						{
							await Navigation.PopPopupAsync(false);
						});
					}
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert("ココ通知", "現在地が取得できませんでした", "OK");
				}
			}
		}

		async Task<bool> SendMessage(List<string> memberIDs, List<FenriniaSentMember> sentMembers, int sendType, double lat, double lon)
		{
			try
			{
				// The loading popup is queued on the main thread and not awaited.
				Device.BeginInvokeOnMainThread(async() =>
				{
					await Navigation.PushPopupAsync(new LoadingPage(Translate.Value("SendingMessage")), false);
				});
			
				// SentMembersJson holds the receivers' names and avatars as a JSON string next to
				// the plain ID list.
				var sendMessage = new SendMessage{
					
					UserId = UserSettings.USER_ID,
					NickName = App.Profiles.NICK_NAME,
					Avatar = App.Profiles.AVATAR,
					
					SendType = sendType,
					
					SendAt = DateTime.Now,
					SenderIsMe = 1,
					Members = memberIDs,
					
					SentMembersJson = JsonConvert.SerializeObject(sentMembers),
					
					Latitude = lat,
					Longitude = lon
				};
				
				var testJson = JsonConvert.SerializeObject(sendMessage);
				var result = await WebRequest.PostAsync(WebRequest.GetUrl("register/member", false), testJson);
				
				// Only an exact "OK" reply picks the success text.
				var message = (result.Equals("OK")) ? Translate.Value("SendingMessageSuccess") : Translate.Value("SendingMessageFailed");
				
				await Task.Delay(1000);

				Device.BeginInvokeOnMainThread(() =>
				{
					// The continuation runs after the alert closes, whatever the server replied.
					Application.Current.MainPage.DisplayAlert("ココ通知", message, "OK").ContinueWith((args) =>

					{
						if(PopupNavigation.Instance.PopupStack.Count > 0)
						{
							Device.BeginInvokeOnMainThread(async() =>
							{
								await Navigation.PopPopupAsync(false);
							});
						}
						
						// Delete followed by InsertAll replaces the stored receiver list with the
						// members of this send.
						using(var db = new DBPushFenriniaSentMember())
						{
							db.Delete();
							db.InsertAll(sentMembers);
						}
						
						using(var db = new DBPushFenriniaHistory())
						{
							db.SaveItem(sendMessage, true);
						}
						
						App.OnChangeSendPush();
					});
				});

				
				return true;
			}
			catch(Exception)
			{
				return false;
			}
			finally
			{
				// The finally block runs after success and after an exception, so the loading
				// popup is closed in both cases.
				if(PopupNavigation.Instance.PopupStack.Count > 0)
				{
					Device.BeginInvokeOnMainThread(async() =>
					{
						await Navigation.PopPopupAsync(false);
					});
				}
			}
		}

		protected void Handle_Clicked_Check(object sender, EventArgs e)
		{
			ChangeMemberCounter();
		}

		protected void Clicked_Select(object sender, EventArgs e)
		{
			foreach(var item in MemberCallList)
			{
				item.IsChecked = true;
			}
			
			ChangeMemberCounter();
		}

		protected void Clicked_Release(object sender, EventArgs e)
		{
			foreach(var item in MemberCallList)
			{
				item.IsChecked = false;
			}
			
			ChangeMemberCounter();
		}
		
		/// <summary>
		/// Rescans the whole list each time; five members with two ticked set the label to 2.
		/// </summary>
		void ChangeMemberCounter()
		{
			var count = 0;
			
			foreach(var item in MemberCallList)
			{
				if(item.IsChecked)
				{
					count++;
				}
			}
			
			SelectedCount.Text = count.ToString();
		}
	}
}
