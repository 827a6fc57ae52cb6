/*
 * Shows a map centred on a given position and lets the user share the point at the map's centre
 * together with a short note. The constructor that takes a position sets up the map controls
 * according to location permission and starts the camera there. The send handler reads the current
 * camera target, falling back to the stored position when needed. It then builds a message from
 * the note and a map URL, and hands it to a platform link service.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using AlreVia.Http;
using AlreVia.Service;

namespace AlreVia.Pages
{
    /// <summary>
    /// 位置情報共有マップページクラス
    /// </summary>
	public partial class ShareMapPage : BaseContentPage
	{
        /// <summary>
        /// Set only by the constructor that takes a position and used as the fallback when sending;
        /// the parameterless constructor leaves it at its default.
        /// </summary>
        private Position Position;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShareMapPage()
		{
			InitializeComponent();
        }

        public ShareMapPage(Position position) : this()
        {
            Position = position;

            // Permission is read once here, so the location dot and the custom location button
            // follow it, while the map's built-in location button stays off.
            var hasLocationPermission = Functions.HasLocationPermission();
            Map.MyLocationEnabled = hasLocationPermission;
            LocationButton.IsVisible = hasLocationPermission;
            Map.UiSettings.MyLocationButtonEnabled = false;
            Map.UiSettings.ZoomControlsEnabled = false;
            Map.UiSettings.CompassEnabled = true;
            Map.MinZoom = 3f;
            Map.MaxZoom = 22f;
            Map.UiSettings.RotateGesturesEnabled = false;
            // Zoom 16 lies inside the 3 to 22 range set above.
            Map.InitialCameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(position, 16.0));
        }

        #region Override Methods

        /// <summary>
        /// There is nothing to load, so it returns true at once.
        /// </summary>
        protected override async Task<bool> LoadingAsync()
        {
            return true;
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// 位置情報送信ボタンのクリックイベント。
        /// </summary>
        /// <param name="sender">ボタンオブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void OnPostionSend(object sender, EventArgs e)
        {
            var pos = Map.CameraPosition.Target;
            // A target such as (0, 0) passes this test and is replaced by the constructor's
            // position.
            if (pos.Latitude <= 0 && pos.Longitude <= 0)
            {
                //位置情報のない場合は仮表示中なので、初期位置を代わりに送信する
                pos = Position;
            }

            var title = "位置情報の共有";
            // Memo.Text is escaped before it goes into the query string, and the coordinates use the
            // invariant number format; MaxLength 128 caps the note.
            var message = $"{Memo.Text}\n{WebRequest.GetUrl(FormattableString.Invariant($"html/map/index.html?lng={pos.Longitude}&lat={pos.Latitude}&m={Uri.EscapeDataString(Memo.Text ?? string.Empty)}"), false)}";
            // The platform implementation is resolved at send time and receives the title and the
            // full message.
            DependencyService.Get<IExternalLink>().SendLauncher(title, message);
        }

        #endregion
    }
}
