/*
 * Code-behind for a list cell whose layout is defined in its XAML and compiled.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Layers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpecialFraudInfoCell : ViewCell
    {
        public SpecialFraudInfoCell()
        {
            InitializeComponent();
        }
    }
}
