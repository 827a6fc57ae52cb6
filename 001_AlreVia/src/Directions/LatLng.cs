using Newtonsoft.Json;

namespace AlreVia.Directions
{
    /// <summary>
    /// 緯度経度
    /// </summary>
    public class LatLng
    {
        /// <summary>
        /// 緯度
        /// </summary>
        [JsonProperty("lat")]
        public double Latitude { get; set; }

        /// <summary>
        /// 経度
        /// </summary>
        [JsonProperty("lng")]
        public double Longitude { get; set; }
    }
}
