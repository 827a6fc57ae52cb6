/*
 * A content view that fills its gradient area with a cached image on Android only, and closes the
 * current popup page when its click handler runs.
 */
using AlreVia.Localization;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IncoHelpView : ContentView
    {
		public IncoHelpView()
		{
			InitializeComponent();

			// Other platforms keep the XAML-defined content.
			if (Device.RuntimePlatform == Device.Android)
			{
				GradietionView.Content = new CachedImage() { Source = "inco_underground_green", Aspect = Aspect.Fill, HeightRequest = 50 };
			}
		}

		private void Handle_Clicked(object sender, EventArgs e)
		{
			// Not awaited, so the handler returns before the popup finishes closing.
			Navigation.PopPopupAsync();
		}
	}
}
