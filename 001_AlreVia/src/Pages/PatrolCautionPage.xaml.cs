/*
 * Popup page from the Rg.Plugins.Popup library whose content comes entirely from its compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PatrolCautionPage : PopupPage
	{
		public PatrolCautionPage()
		{
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
