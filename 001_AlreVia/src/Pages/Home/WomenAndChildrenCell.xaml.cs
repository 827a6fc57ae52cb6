/*
 * Code-behind for a clickable grid cell that switches between a thumbnail beside its title and a
 * title filling the whole row.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WomenAndChildrenCell : Views.ClickableGrid
    {
		bool _IsThumnailVisible;
		public bool IsThumnailVisible
		{
			set
			{
                if (value)
				{
					Thumnail.IsVisible = true;
					Title.IsVisible = true;
					Title.Margin = new Thickness(0, 0, 0, 0);
					Grid.SetColumn(Title, 1);
					Grid.SetColumnSpan(Title, 1);
				}
				else
				{
					// With no thumbnail, the title moves to column 0, spans both columns and gets
					// a 15-unit left margin.
					Thumnail.IsVisible = false;
					Title.IsVisible = true;
					Title.Margin = new Thickness(15, 0, 0, 0);
					Grid.SetColumn(Title, 0);
					Grid.SetColumnSpan(Title, 2);
				}
				// Layout is applied again on every set, even when the value has not changed.
				_IsThumnailVisible = value;
			}
			get
			{
				return _IsThumnailVisible;
			}
		}

		public WomenAndChildrenCell()
        {
            InitializeComponent();
        }
    }
}
