/*
 * Home-page cell built on ClickableGrid whose IsThumnailVisible property moves the title between
 * sitting beside a thumbnail and filling the row alone.
 */
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home
{
    public partial class CybersecurityCell : ClickableGrid
    {
        /// <summary>
        /// Setting this field does not run the setter, so the layout stays as the XAML defines it
        /// until the property is first assigned.
        /// </summary>
        private bool _IsThumnailVisible = false;

        public CybersecurityCell()
        {
            InitializeComponent();
        }

        public bool IsThumnailVisible
        {
            get
            {
                return _IsThumnailVisible;
            }
            set
            {
                // The title moves to column 1, next to the thumbnail.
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
                    Thumnail.IsVisible = false;
                    Title.IsVisible = true;
                    // The title spans both columns from column 0, and the 15-unit left inset
                    // replaces the zero margin.
                    Title.Margin = new Thickness(15 , 0, 0, 0);
                    Grid.SetColumn(Title, 0);
                    Grid.SetColumnSpan(Title, 2);
                }
                _IsThumnailVisible = value;
            }

        }
    }
}
