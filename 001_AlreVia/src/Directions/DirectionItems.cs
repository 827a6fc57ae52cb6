using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia.Directions
{
    /// <summary>
    /// 経路検索の結果（Directions API の応答）
    /// </summary>
    public class DirectionItems
    {
        /// <summary>
        /// 経路
        /// </summary>
        [JsonProperty("routes")]
        public List<Route> Routes { get; set; }

        /// <summary>
        /// 地図に描く経路の座標（最初の経路の概略線）
        /// </summary>
        [JsonIgnore]
        public List<Position> Positions { get; set; }
    }
}
