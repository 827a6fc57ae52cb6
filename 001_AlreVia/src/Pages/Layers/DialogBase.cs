/*
 * A popup page base that steps through an array of address items, keeping the current position and
 * a "n of m" counter string, and offers handlers for share, close and link buttons. IndexOfData is
 * the one place that moves the position: the next and prev handlers compute a wrapped index and
 * pass it in, and the share handler then reads the title and body at that position.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using AlreVia.Items;
using AlreVia.Service;
using AlreVia.Localization;

namespace AlreVia.Pages.Layers
{
	public class DialogBase : Rg.Plugins.Popup.Pages.PopupPage
	{
		public AddressItems[] ListItems { get; set; }
		public View MainView { get; set; }

		/// <summary>
		/// Zero-based position into ListItems, changed only through IndexOfData.
		/// </summary>
		protected int ViewIndex { get; private set; } = 0;
		public static readonly BindableProperty CounterProperty = BindableProperty.Create(
			nameof(Counter), typeof(string), typeof(DialogBase), 
			defaultBindingMode: BindingMode.OneWay);

		public static readonly BindableProperty MapViewProperty = BindableProperty.Create(
			nameof(MapView), typeof(bool), typeof(DialogBase),
			false, defaultBindingMode: BindingMode.OneWay);

		public string Counter
		{
			get { return (string)GetValue(CounterProperty); }
			set 
			{
				SetValue(CounterProperty, value);
				// Passing null raises a change notice for every property, so all bindings on the
				// page refresh.
				OnPropertyChanged(null);
			}
		}

		public bool MapView
		{
			get { return (bool)GetValue(MapViewProperty); }
			set
			{
				SetValue(MapViewProperty, value);
				OnPropertyChanged(null);
			}
		}

		public ICommand OpenUrlCommand { get; private set; } = new Command<string>(url =>
		{
			// URLを開くためのコマンド
			Browser.OpenAsync(new Uri(url));
		});

		public DialogBase(bool mapView = false)
		{
			// 地図を表示するか否か
			MapView = mapView;
		}

		protected virtual void IndexOfData(int index)
		{
			ViewIndex = index;
			// The shown number is one-based, so with 5 items and index 2 the counter reads
			// "5件中3件目を表示中...".
			Counter = string.Format("{0}件中{1}件目を表示中...", ListItems.Length, index + 1);
		}

		// 「次へ」と「前へ」ボタンのハンドラー
		protected void Handle_Clicked_Next(object sender, EventArgs e)
		{
			int index = (ViewIndex + 1);
			// Wraps past the end: with 5 items, next from index 4 gives 5, which becomes 0.
			if(index >= ListItems.Length)
				index = 0;
			IndexOfData(index);
		}

		protected void Handle_Clicked_Prev(object sender, EventArgs e)
		{
			int index = (ViewIndex - 1);
			// Wraps before the start: with 5 items, prev from index 0 gives -1, which becomes 4.
			if(index < 0)
				index = ListItems.Length - 1;
			IndexOfData(index);
		}

		protected async void Handle_Clicked_Share(object sender, EventArgs e)
		{
			var response = await Application.Current.MainPage.DisplayActionSheet(
				Translate.Value("SelectShareApp"), Translate.Value("Close"), null,
					new string[] { 
						Translate.Value("ApplicationMail"),
						Translate.Value("ApplicationLine"),
						Translate.Value("ApplicationTwitter"),
					});
			// A null choice or a tap on Close ends here without sharing anything.
			if (response == null || response.Equals(Translate.Value("Close")))
				return;
			var title = ListItems[ViewIndex].Title;
			var body = ListItems[ViewIndex].Body;
			// それぞれのアプリにメッセージを飛ばす
			if (response.Equals(Translate.Value("ApplicationLine")))
			{
				// SendLine reports success as a bool, and a false result shows an alert on the
				// main thread.
				var result = DependencyService.Get<IExternalLink>().SendLine(
					ExternalLink.BuildBodyMessage("line://msg/text/", title, body));
				// エラーが発生した場合はメッセージを表示する 
				if (!result)
				{
					Device.BeginInvokeOnMainThread(() =>
						Application.Current.MainPage.DisplayAlert(Translate.Value("AppName"), 
						Translate.Value("AlerLine"), "OK")
					);
				}
			}else if (response.Equals(Translate.Value("ApplicationTwitter")))
			{
				Device.BeginInvokeOnMainThread(() => {
						// twitterに移動
						DependencyService.Get<IExternalLink>().SendTwitter(
							ExternalLink.BuildBodyMessage("", title, body));
					}
				);
			}
			else if (response.Equals(Translate.Value("ApplicationMail")))
			{
				Device.BeginInvokeOnMainThread(() =>
						DependencyService.Get<IExternalLink>().SendMail(title, body)
				);
			}
		}

		// キャンセル時のハンドラー
		protected void Handle_Clicked(object sender, EventArgs e)
		{
			// The close tap is ignored while App.Processing.RunPossible returns false.
			if (!App.Processing.RunPossible())
				return;
			// 表示中のページが１以上存在するか？
			if (PopupNavigation.Instance.PopupStack.Count > 0)
			{
				// 画面のポップアウトはBeginInvokeOnMainThreadで行わなければならない
				// OnDisappearedイベントが呼ばれなくなるトラブルに対する対応
				Device.BeginInvokeOnMainThread(() =>
					Navigation.PopPopupAsync(false)
				);
			}
		}

		// リンク先に飛ばす処理
		protected void Handle_Clicked_Links(object sender, EventArgs e)
		{
			// The target URI is read from the sender's ClassId, and a view with an empty ClassId
			// opens nothing.
			var view = sender as View;
			// IDは必ず入れておくように設計する
			if (!string.IsNullOrEmpty(view.ClassId))
			{
				Device.OpenUri(new Uri(view.ClassId));
			}
		}
	}
}
