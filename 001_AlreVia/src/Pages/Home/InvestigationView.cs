/*
 * Loads a JSON list of investigation items, shows it newest-updated first, and opens a detail page
 * for a tapped item. Refresh fetches and parses off the UI thread, then makes all view changes on
 * the main thread.
 */
using AlreVia.Items;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlreVia.Pages.Home {
	public partial class InvestigationView : AbstructHomeView {
		public InvestigationView() {
			InitializeComponent();
			// Pull-to-refresh shows a network error dialog when Refresh returns false, and clears
			// the spinner either way.
			ListView.RefreshCommand = new Command(async () => {
				if (!await Refresh())
					Functions.ModalErrorMessage(null, Localization.Translate.Value("NetworkError"), Localization.Translate.Value("LoadingNetworkError"), false);
				ListView.IsRefreshing = false;
			});
		}

		public override async Task<bool> Refresh() {
			// If the download or parse fails, only the loading indicator is removed; the error
			// view stays visible.
			if (!Functions.DeserializeObject(await Http.WebRequest.GetAsync(Http.WebRequest.GetUrl("json/investigation.json", false)), out List<InvestigationItem> itemList)) {
				Device.BeginInvokeOnMainThread(() => {
					Children.Remove(Loading);
				});
				return false;
			}

			// The query is deferred, so it runs when the list binds to it and again for Count().
			var viewList = from x in itemList orderby x.Updated descending select x;

			Device.BeginInvokeOnMainThread(() => {
				ListView.ItemsSource = viewList;
				ListFooter.IsVisible = viewList.Count() == 0;
				Children.Remove(LoadingError);
				Children.Remove(Loading);
			});

			return true;
		}

		private void Handle_ItemTapped(object sender, ItemTappedEventArgs e) {
			// Clearing the selection stops the tapped row from staying highlighted.
			ListView.SelectedItem = null;
			if (e.Item is InvestigationItem listItem)
				this.HomePage.NaviPagePushed(new InvestigationPage() { BindingContext = listItem, BarBackgroundColor = ThemeColor, BarTextColor = ForeColor }, App.Animation);
		}
	}
}
