/*
 * A list cell whose layout is declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatrolRankingCell : ViewCell
    {
        public PatrolRankingCell()
        {
            // Builds the XAML-declared view; named elements stay null before this call.
            InitializeComponent();
        }
    }
}
