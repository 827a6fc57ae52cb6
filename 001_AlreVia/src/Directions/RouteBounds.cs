using Newtonsoft.Json;

namespace AlreVia.Directions
{
    /// <summary>
    /// 経路を囲む範囲
    /// </summary>
    public class RouteBounds
    {
        /// <summary>
        /// 北東の角
        /// </summary>
        [JsonProperty("northeast")]
        public LatLng Northeast { get; set; }

        /// <summary>
        /// 南西の角
        /// </summary>
        [JsonProperty("southwest")]
        public LatLng Southwest { get; set; }
    }
}
