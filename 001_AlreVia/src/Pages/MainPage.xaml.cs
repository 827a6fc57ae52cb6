/*
 * Serves as the app's tabbed shell: it picks the start tab from user settings and links app-wide
 * events to tab switches and to badge callbacks assigned from outside. On each tab change it calls
 * Exit and Cleaning on the page held in SelectedItem, pops a navigation tab back to its root
 * first, and calls Enter on the newly current page. It then stores the current page in
 * SelectedItem, so the next change knows which page to leave.
 */
using AlreVia.Config;
using AlreVia.Pages.Buzzer;
using AlreVia.Pages.Home;
using AlreVia.Pages.Repel;
using AlreVia.Service;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace AlreVia.Pages
{
	[DesignTimeVisible(false)]
	public partial class MainPage : TabbedPage
	{
		public Action<int> SelectedTabDroid;
		/// <summary>
		/// Takes a tab index and badge text; it runs only if something has assigned it.
		/// </summary>
		public Action<int, string> ShowBadge;
		public Action<int> ClearBadge;

		/// <summary>
		/// Children order is Home, Repel, Buzzer, Fenrinia, Map, so the notice tab sits at index 3
		/// and badge calls must match that position.
		/// </summary>
		int fenriniaTabIndex = 3;
		private bool first = true;
		bool IsServiceInfo = false;

		public MainPage()
		{
			InitializeComponent();
			DependencyService.Get<INotification>().Register();

			switch (UserSettings.START_UP_PAGE)
			{
				case 0:
					SelectedItem = Home;
					(Home.CurrentPage as BaseContentPage)?.Enter();
					break;

				case 1:
					SelectedItem = Repel;
					break;

				case 2:
					SelectedItem = Buzzer;
					break;

				case 3:
					SelectedItem = Fenrinia;
					break;

				case 4:
					SelectedItem = Map;
					break;
			}


			App.ChangeTab += App_ChangeTab;

			App.DisplayFenriniaBadge += (s, e) => { ShowBadge?.Invoke(fenriniaTabIndex,"!"); };

			App.RemoveFenriniaBadge += (s,e) =>{
				ClearBadge?.Invoke(fenriniaTabIndex);
			};
		}

		void App_ChangeTab(object sender,EventArgs e)
		{
			// The sender's string form carries the tab index; a sender that does not parse to an
			// integer is ignored.
			if(int.TryParse(sender.ToString(),out var index))
			{
                SelectedItem = Children[index];
			}
		}

		protected override void OnCurrentPageChanged()
		{
			base.OnCurrentPageChanged();
			// The first change is skipped, so Exit and Enter are not called for it.
			if (first)
			{
				first = false;
				return;
			}

			Title = CurrentPage?.Title;

			// 終了Ｐ
			var selectedP = SelectedItem as BaseContentPage;
			selectedP?.Exit();
			selectedP?.Cleaning();

			//画面遷移前のBaseNavigation
			if (SelectedItem is BaseNavigationPage selected)
			{
                //ポップする
                selected.Navigation.PopToRootAsync(false);

				var selectRootPageBase = selected.RootPage as BaseContentPage;
				selectRootPageBase?.Exit();
				selectRootPageBase?.Cleaning();
			}

			// 入場
			if (CurrentPage is BaseContentPage nowP && nowP != null) nowP.Enter();
			// 入場
			if (CurrentPage is BaseNavigationPage now && now != null)
				(now.RootPage as BaseContentPage)?.Enter();

			SelectedItem = CurrentPage;
		}
        

		protected override bool OnBackButtonPressed()
		{
			// A stack count of one or less means this tab is at its root, so back returns to Home
			// instead of leaving the app.
			if (CurrentPage.Navigation.NavigationStack.Count <= 1 && SelectedItem != Home)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					// ページをフォアグラウンドへ
					SelectedItem = Home;
					// Index 0 matches Home's position as the first tab.
					SelectedTabDroid?.Invoke(0);
				});

				return true;
			}


			return base.OnBackButtonPressed();
		}
		public void OnTapped(int index)
		{
			// スクロールトップ
			if (index == 0 && CurrentPage == Home && CurrentPage.Navigation.NavigationStack.Count <= 1)
			{
				Top.ScrollTop();
				if (Top.SelectedIndex != 0) Top.SelectedIndex = 0;
			}
			App.OnScrollTopview();
		}
	}
}
