/*
 * A content view loaded from its XAML, exposing an Items string collection that stays null until
 * assigned.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StepLegendView : ContentView
	{
		public ObservableCollection<string> Items { get; set; }

		public StepLegendView()
		{
			InitializeComponent();
		}
	}
}
