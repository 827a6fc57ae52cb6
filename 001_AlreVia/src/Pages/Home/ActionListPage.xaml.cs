/*
 * Shows a list of action items loaded from a JSON file chosen by the ActionType given to the
 * constructor. The constructor picks the file URL and page title and shows the Loading view.
 * LoadingAsync then fetches and deserializes the list and swaps in either ActionList or
 * LoadingError. Tapping an item opens its URL outside the app.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using AlreVia.Items;
using AlreVia.Http;
using AlreVia.IncoPoint;

namespace AlreVia.Pages.Home
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActionListPage : BaseContentPage
	{
		ActionType ActionType { get; set; }
		string Url { get; set; }

		public ActionListPage()
		{
			InitializeComponent();
		}
		public ActionListPage(ActionType actionType)
		{
			InitializeComponent();

			Content = Loading;
			ActionType = actionType;
			// Any ActionType not listed here leaves Url and Title unset.
			switch (actionType)
			{
				case ActionType.Sounds:
					Url = WebRequest.GetActionUrl("json/sounds.json");
					Title = "音声コーナー";
					break;

				case ActionType.Notice:
					Url = WebRequest.GetActionUrl("json/notice.json");
					Title = "最新情報一覧";
					break;

				case ActionType.Movies:
					Url = WebRequest.GetActionUrl("json/archives.json");
					Title = "動画コーナー";
					break;

				case ActionType.Checklist:
					Url = WebRequest.GetActionUrl("json/checks.json");
					Title = "効果測定一覧";
					break;

				case ActionType.Tweet:
					Url = WebRequest.GetActionUrl("json/tweets.json");
					Title = "ベストツイート一覧";
					break;

				case ActionType.Effort:
					Url = WebRequest.GetActionUrl("json/efforts.json");
					Title = "参加企業情報一覧";
					break;
			}
		}
		protected override async Task<bool> LoadingAsync()
		{
			// A failed download or parse shows the error view but still returns true, just as the
			// success path does.
			if (!WebRequest.DeserializeObject<List<ActionDetailItem>>(await WebRequest.GetAsync(Url), out var items))
			{
				Device.BeginInvokeOnMainThread(() => Content = LoadingError);
				return true;
			}
			Device.BeginInvokeOnMainThread(() => Content = ActionList);
			ActionList.ItemsSource = items;
			return true;
		}
		void Handle_ActionList_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (!App.Processing.RunPossible()) return;
			AlreVia.IncoPoint.Controller.PointUp("Action", 1);
			if (e.Item is ActionDetailItem item)
			{
				// Absolute URLs go to the system handler; anything else is resolved through
				// GetActionUrl and opened in the browser.
				if (Uri.TryCreate(item.Url, UriKind.Absolute, out var uri))
				{
					Launcher.OpenAsync(uri);
				}
				else
				{
					Browser.OpenAsync(WebRequest.GetActionUrl(item.Url));
				}
			}
		}
	}
}
