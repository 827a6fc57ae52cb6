/*
 * A list cell whose views come from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PushHistoryCell : ViewCell
    {
        public PushHistoryCell()
        {
            // Creates the XAML-declared views; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
