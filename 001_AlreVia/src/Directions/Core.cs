/*
 * Builds a Directions API request for two points and a travel mode, fetches it through WebRequest,
 * and deserializes the reply into DirectionItems. When a route exists, the first route's encoded
 * overview polyline is decoded into Positions and stored on the result. MakeRoute then copies
 * those positions into a map Polyline, so it needs a result that Route has already filled. Decode
 * walks the string once, reading a latitude delta and then a longitude delta with DecodeValue and
 * keeping running totals.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using AlreVia.Http;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia.Directions
{
    /// <summary>
    /// 経路検索（Directions API）
    /// </summary>
    public static class Core
    {
        /// <summary>
        /// 移動手段 0:徒歩 1:車 2:自転車 3:公共交通機関
        /// </summary>
        private static readonly string[] MODES = { "walking", "driving", "bicycling", "transit" };

        /// <summary>
        /// 2点間の経路を検索する。経路がなければ null
        /// </summary>
        /// <param name="mode">移動手段 0:徒歩 1:車 2:自転車 3:公共交通機関</param>
        public static async Task<DirectionItems> Route(int mode, double fromLat, double fromLon, double toLat, double toLon)
        {
            // InvariantCulture keeps the decimal point as ".", so a culture that writes decimals
            // with a comma cannot break the lat,lon pairs. mode indexes MODES directly, so any
            // value outside 0–3 throws IndexOutOfRangeException.
            string url = string.Format(CultureInfo.InvariantCulture, "{0}?origin={1},{2}&destination={3},{4}&mode={5}&language=ja&key={6}",
                                       Constants.DIRECTIONS_URL, fromLat, fromLon, toLat, toLon, MODES[mode], Constants.API_KEY);
            string result = await WebRequest.GetAsync(url);
            // Null covers both a reply that fails to deserialize and one with no routes. Routes is
            // read only after deserialization has succeeded.
            if (!WebRequest.DeserializeObject(result, out DirectionItems items) || items.Routes == null || items.Routes.Count == 0)
            {
                return null;
            }
            // Only the first route's overview line is decoded; any other routes stay in Routes
            // without positions.
            items.Positions = Decode(items.Routes[0].OverviewPolyline.Points);
            return items;
        }

        /// <summary>
        /// 経路を地図に描く線にする
        /// </summary>
        public static Polyline MakeRoute(DirectionItems items)
        {
            var polyline = new Polyline { Key = "route" };
            foreach (var position in items.Positions)
            {
                polyline.Positions.Add(position);
            }
            return polyline;
        }

        /// <summary>
        /// エンコードされたポリライン（Encoded Polyline Algorithm Format）を座標にする
        /// </summary>
        private static List<Position> Decode(string points)
        {
            var positions = new List<Position>();
            // lat and lng are running sums because each encoded value is a delta from the previous
            // point, in units of 1e-5 degrees; a total of 3850000 becomes 38.5.
            int index = 0, lat = 0, lng = 0;
            while (index < points.Length)
            {
                lat += DecodeValue(points, ref index);
                lng += DecodeValue(points, ref index);
                positions.Add(new Position(lat / 1e5, lng / 1e5));
            }
            return positions;
        }

        /// <summary>
        /// 5ビットずつの塊から差分の値を1つ読む
        /// </summary>
        private static int DecodeValue(string points, ref int index)
        {
            int result = 0, shift = 0, b;
            do
            {
                // Each character minus 63 gives a 6-bit chunk. Its low 5 bits are data, placed
                // from the least significant end upward, and bit 0x20 means another chunk follows.
                // For example, '_' (95) gives 32: data 0, continue.
                b = points[index++] - 63;
                result |= (b & 0x1f) << shift;
                shift += 5;
            } while (b >= 0x20);
            // The low bit carries the sign. Odd results become the complement of the halved value,
            // so 3 gives ~1 = -2 and 1 gives -1; even results are simply halved, so 4 gives 2.
            return (result & 1) != 0 ? ~(result >> 1) : (result >> 1);
        }
    }
}
