/*
 * Shape for deserializing a Geocoding API reply: a status string and a list of results. Each
 * result is reduced to the latitude and longitude of its geometry's location. Fields in the reply
 * that are not mapped here are dropped by Json.NET.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AlreVia.Items
{
    /// <summary>
    /// 住所検索の結果（Geocoding API の応答）
    /// </summary>
    public class GeocodeItems
    {
        /// <summary>
        /// 結果の状態（見つかれば "OK"）
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// 見つかった場所
        /// </summary>
        [JsonProperty("results")]
        public List<GeocodeResult> Results { get; set; }

        /// <summary>
        /// 見つかった場所
        /// </summary>
        public class GeocodeResult
        {
            /// <summary>
            /// Only geometry is mapped from each result.
            /// </summary>
            [JsonProperty("geometry")]
            public GeocodeGeometry Geometry { get; set; }
        }

        /// <summary>
        /// 場所の位置
        /// </summary>
        public class GeocodeGeometry
        {
            [JsonProperty("location")]
            public GeocodeLocation Location { get; set; }
        }

        /// <summary>
        /// 緯度経度
        /// </summary>
        public class GeocodeLocation
        {
            /// <summary>
            /// The JSON lat and lng values, in degrees, map to Lat and Lng.
            /// </summary>
            [JsonProperty("lat")]
            public double Lat { get; set; }

            [JsonProperty("lng")]
            public double Lng { get; set; }
        }
    }
}
