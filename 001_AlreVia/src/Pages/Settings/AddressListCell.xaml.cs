/*
 * A list cell whose Delete button raises DeleteClicked, passing the cell's bound item as sender.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddressListCell : ViewCell
	{
		public event EventHandler<EventArgs> DeleteClicked = delegate { };

		public AddressListCell()
		{
			InitializeComponent();

			Delete.Clicked += (sender, e) =>
			{
				// Handlers get the bound item rather than the button as sender, and null instead
				// of event args.
				DeleteClicked?.Invoke(BindingContext, null);
			};

		}
	}
}
