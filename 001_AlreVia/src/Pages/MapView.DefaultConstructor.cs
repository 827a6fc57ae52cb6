/*
 * Constructs the map view, a RelativeLayout, and runs its component initialization at creation.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using AlreVia.Views;

namespace AlreVia.Pages
{
    public partial class MapView : RelativeLayout
    {
        public MapView()
        {
            InitializeComponent();
        }
    }
}
