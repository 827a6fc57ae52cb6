/*
 * Shows a pull-to-refresh list of women-and-children items loaded from a JSON feed. The
 * constructor wires the pull gesture to Refresh, which fetches and parses the feed, binds the
 * items and then, on the main thread, shows either the list or an error view. Tapping a cell opens
 * either a web page or a detail page, chosen by the item's DetailRank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreVia.Http;
using System.Threading.Tasks;
using AlreVia.Items;
using AlreVia.Pages;
using Xamarin.Forms;
using AlreVia.Localization;

namespace AlreVia.Pages.Home
{
	public partial class WomenAndChildrenView : AbstructHomeView
	{
		public WomenAndChildrenView()
		{
			InitializeComponent();

			PullToRefreshLayout.Command = new Command(async () => {

				// A false result gets a modal error here, on top of the error view Refresh already
				// shows.
				if (! await Refresh())
				{
					Functions.ModalErrorMessage(null,
												Translate.Value("NetworkError"),
												Translate.Value("LoadingNetworkError"));
				}

				PullToRefreshLayout.IsRefreshing = false;

			});
		}

		public async override Task<bool> Refresh()
		{
			// A failed fetch and a failed parse both take the else branch.
			if(WebRequest.DeserializeObject(await WebRequest.GetAsync(WebRequest.GetUrl("json/woman_and_child.json", false)), out List<WomenAndChildrenItem> items))
			{
				BindableLayout.SetItemsSource(WomenAndChildrenList, items);
			}
			else
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					// On failure the refresh content is swapped for LoadingError; a later
					// successful refresh restores the list content.
					PullToRefreshLayout.Content = LoadingError;
					PullToRefreshLayout.IsRefreshing = false;
				});
				return false;
			}

			// On success the scroll view replaces any error content, and the Loading and
			// LoadingError placeholders are removed from Children.
			Device.BeginInvokeOnMainThread(()=> {
				PullToRefreshLayout.Content = ScrollView;
				PullToRefreshLayout.IsRefreshing = false;
				Children.Remove(LoadingError);
				Children.Remove(Loading);
			});
			return true;
		}

		void Handle_WomenAndChildrenCell_Clicked(object sender, System.EventArgs e)
		{
			if(Functions.DeserializeItems(sender, out WomenAndChildrenItem.Content content))
			{
				// Rank 1 opens only the first of Contents as a web page, and an empty Contents
				// does nothing; any other rank pushes a page bound to the whole content.
				if(content.DetailRank == 1)
				{
					var body = content.Contents.FirstOrDefault();
					if( body != null )
					{
						HomePage.NaviPagePushed(new WebPage(body.Title, WebRequest.GetUrl(body.Url, false))
						{
							BarBackgroundColor = ThemeColor,
							BarTextColor = ForeColor
						}, App.Animation);
					}

				}
				else
				{
					HomePage.NaviPagePushed(new WomenAndChildrenPage() 
					{ 
						Title = content.Title,
						BarBackgroundColor = ThemeColor,
						BarTextColor = ForeColor,
						BindingContext = content
					}, App.Animation);
				}
			}
		}
	}
}
