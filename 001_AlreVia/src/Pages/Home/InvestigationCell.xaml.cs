/*
 * A list cell whose layout is defined in its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home {
    public partial class InvestigationCell : ViewCell {
        public InvestigationCell() {
            // Builds the XAML-declared views; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
