/*
 * Shows one area's crime occurrence entries in a popup, titling it from the first entry's area and
 * closing it on click.
 */
using AlreVia.Items;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MapCriminalDialogPage
	{
		public MapCriminalDialogPage()
		{
			InitializeComponent();

		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			var items = (BindingContext as AddressItems[]);
			var first = items.FirstOrDefault();
			// The city name is the fallback title, found by the first entry's city code plus a
			// constant.
			var cityName = App.CityInfo
				.Where(x => x.Code == first.CityCode + Constants.TOKYO_CODE)
				.Select(x => x.Name)
				.FirstOrDefault();
			var name = BaseMapView.AreaNames.ContainsKey(first.AddressCode) ? BaseMapView.AreaNames[first.AddressCode] : cityName;
			Address.Text = $"{name}の発生情報";
			// Entries are listed in ascending order of Count.
			BindableLayout.SetItemsSource(Crime, items.OrderBy(x => x.Count));
		}

		private void Handle_Clicked(object sender, EventArgs e)
		{
			// Clicks are ignored while App.Processing disallows a run.
			if (!App.Processing.RunPossible()) return;
			// Pops without animation, on the main thread, only when a popup is open.
			if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
				Device.BeginInvokeOnMainThread(async () => await Navigation.PopPopupAsync(false));
		}
	}
}
