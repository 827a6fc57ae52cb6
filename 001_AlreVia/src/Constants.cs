/*
 * Holds app-wide constants: a save key, a Tokyo code, map service endpoints and a key, default map
 * position and zoom levels, coordinate bounds, and theme colors used by pages such as the update
 * welcome page. It also provides ToHex, an extension that formats a Forms Color as hex text.
 */
namespace AlreVia
{
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    public static class Constants
    {
        public static readonly string SAVE_KEY = "PUSH_SAVE_DATA";
        public static readonly int TOKYO_CODE = 13000;

        public static string DIRECTIONS_URL = "https://maps.googleapis.com/maps/api/directions/json";
        public static string GEOCODING_URL = "https://maps.googleapis.com/maps/api/geocode/json";
        public static string API_KEY = "YOUR_GOOGLE_MAPS_API_KEY";

        public static double LATITUDE = 35.676774;
        public static double LONGITUDE = 139.752335;
        public static int ZOOM = 18;
        public static double TOPMAP_ZOOM = 13.5;

        /// <summary>
        /// 東京都に限定
        /// </summary>
        public static readonly double LLX = 138.9428676;
        /// <summary>
        /// LLX and URX bound longitude from 138.94 to 139.92, and LLY and URY bound latitude from
        /// 35.50 to 35.90.
        /// </summary>
        public static readonly double LLY = 35.50125223;
        public static readonly double URX = 139.9189084;
        public static readonly double URY = 35.898424;

        /// <summary>
        /// Works as an extension method because Constants is a static, non-generic class. Each 0–1
        /// channel is scaled by 255 and truncated, and alpha is dropped. For example, (1, 0.5, 0)
        /// gives 255, 127, 0, which formats as "#FF7F00", or "FF7F00" without the sharp.
        /// </summary>
        public static string ToHex(this Xamarin.Forms.Color color, bool hasSharp = true)
        {
            int red = (int)(color.R * 255);
            int green = (int)(color.G * 255);
            int blue = (int)(color.B * 255);
            if (hasSharp)
                return string.Format("#{0:X2}{1:X2}{2:X2}", red, green, blue);
            else
                return string.Format("{0:X2}{1:X2}{2:X2}", red, green, blue);
        }

        /// <summary>
        /// The color values are parsed once, when the class is first used.
        /// </summary>
        public static readonly Color AppColor = Color.FromHex("#20366b");
        public static readonly Color AppTitleColor = Color.FromHex("#FFFFFF");
        public static readonly Color PoliceColor = Color.FromHex("#6183B3");

        public static readonly Color BarTextColor = Color.FromHex("#FFD464");
        public static readonly Color BarBackgroundColor = Color.FromHex("#FFFFFF");
        public static readonly Color ThemeColor = Color.FromHex("#FFFAFA");              // ページ背景
        public static readonly Color ThemeTitleColor = Color.FromHex("#000033");       // ページタイトル

        public static readonly Color HomeNoticeTextColor = Color.FromHex("#FFFFFF");
        public static readonly Color HomeNoticeBackgroundColor = Color.FromHex("#0E7AC4");
        public static readonly Color HomeButtonTextColor = Color.FromHex("#FFFFFF");
        public static readonly Color HomeButtonBackgroundColor = Color.FromHex("#08233E");
        public static readonly Color HomeSeparatorColor = Color.FromHex("#000000");
        public static readonly Color TelopTextColor = Color.FromHex("#0E7AC4");
        public static readonly Color TelopBackgroundColor = Color.FromHex("#F0F8FF");

        public static readonly Color MapPageBarColor = Color.FromHex("#2db355");
        public static readonly Color TopviewBarColor = Color.FromHex("#EB2142");

        public static readonly Color PatrolColor = Color.FromHex("#FBE300");
        public static readonly Color PatrolTextColor = Color.FromHex("#444444");
    }
}
