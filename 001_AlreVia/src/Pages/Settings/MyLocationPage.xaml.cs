/*
 * Settings page listing saved locations from DBMyLocation in Order sequence as tappable rows. Each
 * row opens SettingMyLocationPage for that location in a modal green navigation page, and the add
 * handler opens the same page empty. The list is rebuilt on each App.ChangeMyLocation event.
 */
using AlreVia.Items;
using AlreVia.LocalDatabase;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlreVia.Pages.Settings
{
	public partial class MyLocationPage : BaseContentPage
	{
		public MyLocationPage()
		{
			InitializeComponent();
			// Builds the first list by calling the change handler directly; it never reads sender
			// or args, so nulls are fine.
			App_ChangeMyLocation(null, null);
			using (var database = new DBMyLocation())
			{
				// The three-item limit is checked only here, so toolbar items are not restored or
				// removed when the list later changes.
				if(database.GetItems().ToList().Count >= 3)
				{
					// ボタン非表示
					ToolbarItems.Clear();
				}
			}

			// マイ地点変更時
			App.ChangeMyLocation += App_ChangeMyLocation;
		}

		private void App_ChangeMyLocation(object sender, EventArgs e)
		{
			// Clearing first keeps rows from doubling each time the handler reruns.
			MyLocationSection.Clear();
			using (var database = new DBMyLocation())
			{
				foreach (var item in database.GetItems().OrderBy(x => x.Order).ToList())
				{
					StackLayout layout = new StackLayout()
					{
						BackgroundColor = Color.White,
						Orientation = StackOrientation.Horizontal,
						Padding = new Thickness(15, 0, 15, 0)
					};
					layout.Children.Add(new Label() { Text = item.Name, VerticalOptions = LayoutOptions.Center });
					layout.Children.Add(new Views.CustomImage() { Source = "ic_navibar_right", ImageColor = Color.Silver, HeightRequest = 16, HorizontalOptions = LayoutOptions.EndAndExpand });
					ViewCell viewCell = new ViewCell()
					{
						View = layout,
						BindingContext = item
					};
					viewCell.Tapped += Cell_Tapped;
					MyLocationSection.Add(viewCell);
				}
			}
		}

		// 地点タップ
		void Cell_Tapped(object sender, EventArgs e)
		{
			if (!App.Processing.RunPossible()) { return; }
			var viewCell = sender as ViewCell;
			Navigation.PushModalAsync(new NavigationPage(new SettingMyLocationPage(viewCell.BindingContext as MyLocation))
			{
				BarBackgroundColor = Color.FromHex("#38B700"),
				BarTextColor = Color.White,
			}, false);
		}

		// 追加ボタン押下
		void LocationButton_Clicked(object sender, EventArgs e)
		{
			if (!App.Processing.RunPossible()) { return; }
			Navigation.PushModalAsync(new NavigationPage(new SettingMyLocationPage())
			{
				BarBackgroundColor = Color.FromHex("#38B700"),
				BarTextColor = Color.White,
			}, false);
		}

		protected override async Task<bool> LoadingAsync()
		{
			// Returns success at once because the list is already built synchronously in the
			// constructor.
			return true;
		}
	}
}
