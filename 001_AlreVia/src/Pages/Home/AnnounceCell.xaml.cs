/*
 * Announcement row that can be tapped like a grid, with BorderVisible showing or hiding the
 * UnderBorder element from its XAML.
 */
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnounceCell : ClickableGrid
    {

        public AnnounceCell()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Has no state of its own; both accessors go straight to UnderBorder.IsVisible.
        /// </summary>
        public bool BorderVisible
        {
            set
            {
                this.UnderBorder.IsVisible = value;
            }
            get
            {
                return this.UnderBorder.IsVisible;
            }
        }
    }
}
