/*
 * Shared helpers for map layers. They turn GeoJSON MultiPolygon coordinates, stored as longitude
 * and latitude strings, into positions and clickable Polygons, and compute bounding boxes for an
 * area from BaseMapView's area dictionaries. They also remove a layer's pins, polygons and
 * polylines. MailBuilder sums incident counts per address and per city, colours each area from a
 * legend, and enqueues tagged polygons for the zoomed and reduced groups. RemoveMapElements relies
 * on the queues still holding each element that was put on the map.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlreVia.Items;
using AlreVia.Pages;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia
{
    /// <summary>
    /// 地図レイヤーの描画で共通の処理
    /// </summary>
    public static class MapUtility
    {
        /// <summary>
        /// 縮小表示（市区町村単位）で表示するグループ
        /// </summary>
        public const string ViewReduction = "reduction";

        /// <summary>
        /// 拡大表示（町丁目単位）で表示するグループ
        /// </summary>
        public const string ViewZoom = "zoom";

        /// <summary>
        /// ズームに関わらず表示するグループ
        /// </summary>
        public const string ViewUnlimit = "unlimit";

        /// <summary>
        /// 描画待ちの要素を空にする
        /// </summary>
        public static void Clear<T>(ConcurrentQueue<T> items)
        {
            // Only the queue is emptied; any elements already placed on the map stay there.
            items.ClearConcurrentQueue();
        }

        /// <summary>
        /// レイヤーの要素を地図から外し、描画待ちも空にする
        /// </summary>
        public static void RemoveMapElements(Map map, ConcurrentQueue<Pin> pins, ConcurrentQueue<Polygon> polygons, ConcurrentQueue<Polyline> polylines = null)
        {
            // Each queued element is removed from the map before its queue is cleared, so the
            // queue serves as the record of what the layer put on the map.
            foreach (var pin in pins)
            {
                map.Pins.Remove(pin);
            }
            pins.ClearConcurrentQueue();

            foreach (var polygon in polygons)
            {
                map.Polygons.Remove(polygon);
            }
            polygons.ClearConcurrentQueue();

            // Polylines are optional; when null, only pins and polygons are handled.
            if (polylines != null)
            {
                foreach (var polyline in polylines)
                {
                    map.Polylines.Remove(polyline);
                }
                polylines.ClearConcurrentQueue();
            }
        }

        /// <summary>
        /// GeoJSON の MultiPolygon 座標（[経度, 緯度]）をポリゴンの外周ごとの座標リストにする
        /// </summary>
        public static IEnumerable<List<Position>> ConvCoordinates2Positions(string[][][][] coordinates)
        {
            // Only ring 0, the outer boundary, of each polygon is used, so holes are dropped.
            // Points are [longitude, latitude], so index 1 becomes Latitude. InvariantCulture
            // parses "139.7" the same way in every culture, and a malformed number throws
            // FormatException.
            return coordinates.Select(polygon => polygon[0].Select(point => new Position(
                double.Parse(point[1], CultureInfo.InvariantCulture),
                double.Parse(point[0], CultureInfo.InvariantCulture))).ToList());
        }

        /// <summary>
        /// GeoJSON の MultiPolygon 座標を地図のポリゴンにする（ポリゴン1つにつき1つ）
        /// </summary>
        /// <param name="key">ポリゴンのキー（市区町村コード、住所コード）</param>
        /// <param name="group">表示するグループ（ViewReduction、ViewZoom、ViewUnlimit）</param>
        /// <param name="tag">ポリゴンに持たせる値（タップ時に渡す AddressItems[] など）</param>
        /// <param name="callback">タップされた時の処理（sender はポリゴン）</param>
        public static IEnumerable<Polygon> ConvCoordinates2Polygons(string[][][][] coordinates, string key, Color fillColor, Color strokeColor, float strokeWidth, string group, object tag = null, EventHandler callback = null)
        {
            var polygons = new List<Polygon>();
            // One map Polygon is made for each polygon in the MultiPolygon, and all of them share
            // the key, group, colours and tag. An area made of three islands yields three
            // polygons.
            foreach (var positions in ConvCoordinates2Positions(coordinates))
            {
                var polygon = new Polygon
                {
                    Key = key,
                    Group = group,
                    FillColor = fillColor,
                    StrokeColor = strokeColor,
                    StrokeWidth = strokeWidth,
                    Tag = tag,
                    IsClickable = callback != null,
                };
                foreach (var position in positions)
                {
                    polygon.Positions.Add(position);
                }
                // The handler is attached, and IsClickable set, only when a callback is given, so
                // polygons without one do not respond to taps.
                if (callback != null)
                {
                    polygon.Clicked += callback;
                }
                polygons.Add(polygon);
            }
            return polygons;
        }

        /// <summary>
        /// 住所（町丁目）の範囲（tokyo.geojson）
        /// </summary>
        public static Bounds GetAddressBounds(string addressCode)
        {
            // AreaGeometries is keyed directly by the address code string.
            return GetBounds(BaseMapView.AreaGeometries, addressCode);
        }

        /// <summary>
        /// 市区町村の範囲（tokyo_city.geojson、コードは 13101 などの5桁）
        /// </summary>
        public static Bounds GetCityBounds(int cityCode)
        {
            // The int code becomes its decimal string, so 13101 looks up the key "13101" in
            // AreaCities.
            return GetBounds(BaseMapView.AreaCities, cityCode.ToString());
        }

        /// <summary>
        /// 区域の全ポリゴンを囲む範囲。区域がなければ null
        /// </summary>
        private static Bounds GetBounds(ConcurrentDictionary<string, List<Features>> areas, string code)
        {
            // A missing dictionary, a null code or an unknown code returns null instead of
            // throwing.
            if (areas == null || code == null || !areas.TryGetValue(code, out List<Features> features))
            {
                return null;
            }
            // Flattens every outer-ring point of every feature under the code. The box is
            // southwest (min lat, min lon) to northeast (max lat, max lon): points (35.6,139.7)
            // and (35.7,139.8) give SW (35.6,139.7) and NE (35.7,139.8).
            var positions = features.SelectMany(x => ConvCoordinates2Positions(x.Geometry.Coordinates)).SelectMany(x => x).ToList();
            return new Bounds(new Position(positions.Min(x => x.Latitude), positions.Min(x => x.Longitude)),
                              new Position(positions.Max(x => x.Latitude), positions.Max(x => x.Longitude)));
        }

        /// <summary>
        /// メール（事案）の件数で塗り分けたポリゴンを作る
        /// 拡大表示用に住所（町丁目）単位、縮小表示用に市区町村単位で作り、タグにその区域の AddressItems[] を持たせる
        /// </summary>
        /// <param name="legend">件数ごとの色（Functions.MakeLegend）</param>
        /// <param name="addressClicked">住所のポリゴンをタップした時</param>
        /// <param name="cityClicked">市区町村のポリゴンをタップした時</param>
        public static void MailBuilder(ConcurrentQueue<Polygon> polygons, AddressItems[] displayData, Dictionary<int, string> legend, EventHandler addressClicked, EventHandler cityClicked)
        {
            // 住所単位
            foreach (var address in displayData.Where(x => x.AddressCode != null).GroupBy(x => x.AddressCode))
            {
                // Items without an address code are skipped only in this pass and still count in
                // the city pass below. Codes missing from AreaGeometries produce no polygon.
                if (BaseMapView.AreaGeometries.TryGetValue(address.Key, out List<Features> features))
                {
                    var items = address.ToArray();
                    // The colour is chosen from the sum of Count over every item at the address;
                    // items with Count 3 and 4 pick the legend colour for 7.
                    var fillColor = Functions.GetLegendColor(legend, items.Sum(x => x.Count));
                    foreach (var feature in features)
                    {
                        // Address polygons go to the ViewZoom group with stroke width 2, carry the
                        // address's items as their tag and are wired to addressClicked.
                        foreach (var polygon in ConvCoordinates2Polygons(feature.Geometry.Coordinates, address.Key, fillColor, Color.FromHex("#c23616"), 2, ViewZoom, items, addressClicked))
                        {
                            polygons.Enqueue(polygon);
                        }
                    }
                }
            }

            // 市区町村単位
            foreach (var city in displayData.GroupBy(x => x.CityCode))
            {
                // CityCode is turned into its decimal string and looked up in AreaCities; codes
                // with no entry produce no polygon.
                if (BaseMapView.AreaCities.TryGetValue(city.Key.ToString(), out List<Features> features))
                {
                    var items = city.ToArray();
                    var fillColor = Functions.GetLegendColor(legend, items.Sum(x => x.Count));
                    foreach (var feature in features)
                    {
                        // City polygons go to ViewReduction with a stroke width of 3 and are wired
                        // to cityClicked. Both layers share one queue and are told apart only by
                        // Group.
                        foreach (var polygon in ConvCoordinates2Polygons(feature.Geometry.Coordinates, city.Key.ToString(), fillColor, Color.FromHex("#c23616"), 3, ViewReduction, items, cityClicked))
                        {
                            polygons.Enqueue(polygon);
                        }
                    }
                }
            }
        }
    }
}
