/*
 * Page that only loads its XAML layout and adds no behaviour beyond its base page.
 */
using AlreVia.Config;
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeDevicePage : BaseContentPage
    {
        public ChangeDevicePage()
        {
            InitializeComponent();
        }
    }
}
