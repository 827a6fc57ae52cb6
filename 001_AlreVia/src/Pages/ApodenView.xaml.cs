/*
 * Hosts a map with one replaceable drawing layer and handles city selection and location sharing.
 * ChangeMapType releases any current layer, builds a new one, hands it the page, map, legend
 * controls and content layout, then draws it on the main thread. The tap handler and Share open or
 * close modal pages through this view's Navigation.
 */
using Xamarin.Forms;

using Xamarin.Forms.GoogleMaps;

using AlreVia.Items;
using AlreVia.Localization;


namespace AlreVia.Pages
{
    public partial class ApodenView : RelativeLayout
	{
        #region Fields

        /// <summary>
        /// Set once by the constructor; passed to every new layer and used as the owner of the
        /// permission error message.
        /// </summary>
        BaseMapPage MapPage;

        AbstructLayer DrawMap { get; set; }

        public StackLayout Overlay
        {
            get { return LoadingOverlay; }
        }

        #endregion

        #region Constructor

        public ApodenView(BaseMapPage mapPage)
        {
            InitializeComponent();

            MapPage = mapPage;
        }

        #endregion

        #region Map Data

        // Change Map layer
        public void ChangeMapType()
        {
            if (DrawMap != null)
            {
                // The old layer is disposed and cleared first, so this view keeps at most one
                // layer at a time.
                DrawMap.Dispose();
                DrawMap = null;
            }

            DrawMap = new Layers.NewApodenMap();

            DrawMap.Page = MapPage;
            DrawMap.Map = Map;
            DrawMap.LegendTitle = LegendTitle;
            DrawMap.LegendList = LegendList;
            DrawMap.Layout = ContentLayout;

            // Drawing is posted to the main thread and runs only after every property above is
            // assigned.
            Device.BeginInvokeOnMainThread(() =>
            {
                DrawMap.ChangeMap();
            });
        }

        #endregion

        #region Event listeners
		
		// Move the map to the tapped city
        void MapSearchPage_ListItemTapped(object sender, ItemTappedEventArgs e)
        {
            Items.MapSearchItems selectedItem = e.Item as Items.MapSearchItems;
            var bounds = MapUtility.GetCityBounds((selectedItem.Tag as Items.City).Code);

            // When no bounds are found, the camera stays put and the search modal stays open.
            if (bounds != null)
            {
                // The 40 is the padding around the bounds when the camera fits them.
                Map.MoveCamera(CameraUpdateFactory.NewBounds(bounds, 40));
                Navigation.PopModalAsync(false);
            }
        }

        public async void Share()
        {
            // Share does nothing when RunPossible returns false.
            if (!App.Processing.RunPossible())
            {
                return;                
            }
            
            // If location permission not allowed
            if (!Functions.HasLocationPermission())
            {
                Functions.ModalErrorMessage(MapPage, Translate.Value("AppName"), Translate.Value("LocationPermission"), true);
                return;
            }

            // The location is fetched only after the permission check has passed.
            Position myPosition = await Map.GetMyLocation();
            ShareMapPage SharePage = new ShareMapPage(new Position(myPosition.Latitude, myPosition.Longitude, 2000, false));
            await Navigation.PushModalAsync(new NavigationPage(SharePage)
            {
                BarBackgroundColor = Color.FromHex("#20366b"),
                BarTextColor = Color.White
            }, false);
        }

        void View_SizeChanged(object sender, System.EventArgs e)
        {
            Functions.ViewSizeChanged(sender, e);
        }

        #endregion
    }
}
