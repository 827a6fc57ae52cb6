/*
 * Clickable grid cell whose BorderVisible property shows or hides its UnderBorder element.
 */
using Xamarin.Forms;

namespace AlreVia.Pages.Home
{
    public partial class MailCell : Views.ClickableGrid
    {
        public MailCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing is stored here, so the value always mirrors UnderBorder.IsVisible.
        /// </summary>
        public bool BorderVisible { get { return UnderBorder.IsVisible; } set { UnderBorder.IsVisible = value; } }
    }
}
