/*
 * Code-behind that builds this ClickableGrid subclass from its XAML markup.
 */
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home
{
	public partial class ActionLearningCell : ClickableGrid
	{
		public ActionLearningCell()
		{
			// Named XAML children are null until this call creates them.
			InitializeComponent();
		}
	}
}
