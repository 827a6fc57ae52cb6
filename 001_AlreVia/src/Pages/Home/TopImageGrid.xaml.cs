/*
 * Builds a XAML-defined clickable layout and sizes its carousel image so the height follows the
 * device width.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Xamarin.Essentials;
using System.Linq.Expressions;
using Rg.Plugins.Popup.Extensions;
using FFImageLoading.Forms;
using CarouselView.FormsPlugin.Abstractions;
using AlreVia.Views;

namespace AlreVia.Pages.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopImageGrid : ClickableStackLayout
    {
        public TopImageGrid()
        {
            InitializeComponent();

            // Height scales linearly with App.MyDevice.Width, so a width of 320 gives 182.
            double imageHeight = App.MyDevice.Width * 0.56875;

            // This must follow InitializeComponent, which creates CarouselImage from the XAML.
            CarouselImage.HeightRequest = imageHeight;
        }
    }
}
