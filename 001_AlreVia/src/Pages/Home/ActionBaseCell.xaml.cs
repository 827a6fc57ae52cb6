/*
 * Cell whose layout comes from its XAML through InitializeComponent.
 */
using Xamarin.Forms;

namespace AlreVia.Pages.Home
{
    public partial class ActionBaseCell : ViewCell
    {
        public ActionBaseCell()
        {
            InitializeComponent();
        }
    }
}
