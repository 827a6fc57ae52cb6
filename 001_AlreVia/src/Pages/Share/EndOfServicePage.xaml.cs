/*
 * Code-behind for a compiled XAML page; the constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Share
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EndOfServicePage : ContentPage
    {
        public EndOfServicePage()
        {
            InitializeComponent();
        }
    }
}
