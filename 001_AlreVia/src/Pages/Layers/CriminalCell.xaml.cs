/*
 * Code-behind for a ViewCell whose layout is defined in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Layers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CriminalCell : ViewCell
    {
        public CriminalCell()
        {
            // Builds the views declared in the XAML; without this call the cell stays empty.
            InitializeComponent();
        }
    }
}
