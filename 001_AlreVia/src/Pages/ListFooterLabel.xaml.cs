/*
 * A Label subclass with no added behavior; its constructor only loads the companion XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListFooterLabel : Label
    {
        public ListFooterLabel()
        {
            InitializeComponent();
        }
    }
}
