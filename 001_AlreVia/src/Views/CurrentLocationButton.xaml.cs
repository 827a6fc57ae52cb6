/*
 * Tappable view that moves the camera of its assigned map to the device's current position.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace AlreVia.Views
{
    /// <summary>
    /// 現在地ボタン、タップで地図(Map)を現在地へ移動する
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurrentLocationButton : ClickableView
    {
        public CurrentLocationButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 移動する地図
        /// </summary>
        public Map Map { get; set; }

        async void Handle_Clicked(object sender, EventArgs e)
        {
            // Does nothing when no map is attached or location permission is missing.
            if (Map == null || !Functions.HasLocationPermission())
            {
                return;
            }

            var position = await Map.GetMyLocation();
            // If the location lookup failed, the camera stays where it is.
            if (!position.IsError)
            {
                Map.MoveCamera(CameraUpdateFactory.NewPosition(position));
            }
        }
    }
}
