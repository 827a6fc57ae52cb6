using Newtonsoft.Json;

namespace AlreVia.Directions
{
    /// <summary>
    /// 経路の概略線
    /// </summary>
    public class OverviewPolyline
    {
        /// <summary>
        /// エンコードされた座標列
        /// </summary>
        [JsonProperty("points")]
        public string Points { get; set; }
    }
}
