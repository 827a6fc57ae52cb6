/*
 * Computes great-circle distance with the haversine formula and a mean Earth radius, and formats
 * that distance with a unit. Also tests whether a point lies inside a polygon by ray casting,
 * treating latitude and longitude as plane coordinates.
 */
using System;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia
{
    /// <summary>
    /// 緯度経度の計算
    /// </summary>
    public static class GeoMath
    {
        /// <summary>
        /// 地球の平均半径（メートル）
        /// </summary>
        private const double EARTH_RADIUS = 6371008.8;

        /// <summary>
        /// 2点間の距離（大円距離）
        /// </summary>
        /// <param name="unit">単位 0:メートル 1:キロメートル</param>
        public static float GetDistance(double lat1, double lon1, double lat2, double lon2, int unit)
        {
            double dLat = ToRadian(lat2 - lat1);
            double dLon = ToRadian(lon2 - lon1);
            // a is the haversine of the central angle between the points. Atan2(√a, √(1−a)) is
            // half that angle in radians, and multiplying by twice the radius gives meters.
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                       Math.Cos(ToRadian(lat1)) * Math.Cos(ToRadian(lat2)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double meters = EARTH_RADIUS * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            // Any unit other than 0 is treated as kilometres.
            return (float)(unit == 0 ? meters : meters / 1000);
        }

        /// <summary>
        /// 2点間の距離を単位付きの文字列で返す（例 "850m"、"1.2km"）
        /// </summary>
        /// <param name="unit">単位 0:メートル 1:キロメートル</param>
        public static string GetDistance4Text(double lat1, double lon1, double lat2, double lon2, int unit)
        {
            float distance = GetDistance(lat1, lon1, lat2, lon2, unit);
            // The formats use the current culture. With unit 1, a distance of 12.34 km gives
            // "12.3km"; with unit 0, 850.2 gives "850m".
            return unit == 0 ? string.Format("{0:#,0}m", distance) : string.Format("{0:#,0.0}km", distance);
        }

        /// <summary>
        /// 点が多角形の内側にあるか（交差数判定）
        /// </summary>
        public static bool PointInPolygon(Position[] polygon, Position point)
        {
            bool inside = false;
            // j trails i by one and starts at the last vertex, so every edge is tested once,
            // including the closing edge from the last point to the first; the first point need
            // not be repeated. An empty array returns false. An edge with both ends on the same
            // side of the point's latitude fails the first test, so the division is never reached
            // for horizontal edges.
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                // 点から東へ伸ばした半直線が辺 j-i と交わるたびに内外が入れ替わる
                if ((polygon[i].Latitude > point.Latitude) != (polygon[j].Latitude > point.Latitude) &&
                    point.Longitude < (polygon[j].Longitude - polygon[i].Longitude) * (point.Latitude - polygon[i].Latitude) / (polygon[j].Latitude - polygon[i].Latitude) + polygon[i].Longitude)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        private static double ToRadian(double degree)
        {
            return degree * Math.PI / 180;
        }
    }
}
