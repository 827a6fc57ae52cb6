/*
 * Shows one area notification as a page with its message text and a map centred on the
 * notification point, with a circle of the given radius and a pin labelled with the title and
 * time. Two constructors build the same map, one from separate values and one from an
 * AreaNotification item. LoadingAsync reports success at once, and size changes are passed to the
 * shared Functions helper.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;

using AlreVia.Items;

namespace AlreVia.Pages.Geofence
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeofenceRecivePage : BaseContentPage
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GeofenceRecivePage()
        {
            // Only loads the XAML, so the map gets no camera, circle or pin.
            InitializeComponent();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="reviceAt">受信時刻</param>
        /// <param name="message">メッセージ</param>
        /// <param name="latitude">緯度</param>
        /// <param name="longitude">経度</param>
        /// <param name="radius">半径</param>
        /// <param name="isCloseButtonHidden">閉じるボタンを非表示</param>
        public GeofenceRecivePage(string title, DateTime reviceAt, string message, double latitude, double longitude, double radius, bool isCloseButtonHidden = false)
        {
            // Must run first, because Message, Map and ToolbarItems are created by the XAML.
            InitializeComponent();

            // 閉じるボタンを非表示にするか
            if (isCloseButtonHidden)
            {
                // Removes every toolbar item, not only the close button.
                ToolbarItems.Clear();
            }

            Title = "エリア通知情報";
            Message.Text = message;

            // The map is held between zoom 8 and 18, and the starting camera at zoom 14 falls
            // inside that range.
            Map.MinZoom = 8;
            Map.MaxZoom = 18;
            // The camera, circle and pin all use the same latitude and longitude, so the circle
            // and pin open in the centre of the view.
            Map.InitialCameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(latitude, longitude, 2000), 14));

            // 地図に円を描画
            Map.Circles.Add(new Circle
            {
                Center = new Position(latitude, longitude, 2000),
                Radius = new Distance(radius),
                FillColor = Color.FromHex("#80003399"),
                StrokeColor = Color.FromHex("#003399"),
                StrokeWidth = 2.0F,
                ZIndex = 10
            });

            // Address shows the time as year, month, day, the short weekday name and 24-hour time;
            // the weekday name depends on the current culture.
            Map.Pins.Add(new Pin
            {
                Type = PinType.Place,
                Label = title,
                Address = reviceAt.ToString("yyyy年M月d日(ddd) HH:mm"),
                Position = new Position(latitude, longitude, 2000),
                Icon = BitmapDescriptorFactory.FromBundle("ic_map_member2"),
                Anchor = new Point(0.5, 1.0),
                ZIndex = 10
            });
            // Selects the pin just added, the only one on this map, so its label and time are
            // shown without a tap.
            Map.SelectedPin = Map.Pins.LastOrDefault();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="item">通知情報</param>
        /// <param name="isCloseButtonHidden">閉じるボタンを非表示</param>
        public GeofenceRecivePage(AreaNotification item, bool isCloseButtonHidden = false)
        {
            InitializeComponent();

            // 閉じるボタンを非表示にするか
            if (isCloseButtonHidden)
            {
                ToolbarItems.Clear();
            }

            // Copied once into locals so that the camera, circle and pin share the same point.
            var latitude = item.Latitude;
            var longitude = item.Longitude;

            Title = "エリア通知情報";
            Message.Text = item.Message;

            Map.MinZoom = 8;
            Map.MaxZoom = 18;
            // Same map setup as the other constructor, with the values taken from item instead.
            Map.InitialCameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(latitude, longitude, 2000), 14));

            // 地図に円を描画
            Map.Circles.Add(new Circle
            {
                Center = new Position(latitude, longitude, 2000),
                Radius = new Distance(item.Radius),
                FillColor = Color.FromHex("#80003399"),
                StrokeColor = Color.FromHex("#003399"),
                StrokeWidth = 2.0F,
                ZIndex = 10
            });

            Map.Pins.Add(new Pin
            {
                Type = PinType.Place,
                Label = item.Title,
                Address = item.ResponseDate.ToString("yyyy年M月d日(ddd) HH:mm"),
                Position = new Xamarin.Forms.GoogleMaps.Position(latitude, longitude, 2000),
                Icon = BitmapDescriptorFactory.FromBundle("ic_map_member2"),
                Anchor = new Point(0.5, 1.0),
                ZIndex = 10
            });
            Map.SelectedPin = Map.Pins.LastOrDefault();
        }

        /// <summary>
        /// 非同期で読込
        /// </summary>
        /// <returns></returns>
        protected async override Task<bool> LoadingAsync()
        {
            // Returns true at once, because nothing is loaded in the background.
            return true;
        }


        void View_SizeChanged(object sender, EventArgs e)
        {
            // Passes sender and args unchanged to the shared handler.
            Functions.ViewSizeChanged(sender, e);
        }
    }
}
