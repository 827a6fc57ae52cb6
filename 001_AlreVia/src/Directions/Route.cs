using System.Collections.Generic;
using Newtonsoft.Json;

namespace AlreVia.Directions
{
    /// <summary>
    /// 経路
    /// </summary>
    public class Route
    {
        /// <summary>
        /// 経路を囲む範囲
        /// </summary>
        [JsonProperty("bounds")]
        public RouteBounds Bounds { get; set; }

        /// <summary>
        /// 区間（経由地ごと）
        /// </summary>
        [JsonProperty("legs")]
        public List<Leg> Legs { get; set; }

        /// <summary>
        /// 経路全体の概略線
        /// </summary>
        [JsonProperty("overview_polyline")]
        public OverviewPolyline OverviewPolyline { get; set; }
    }
}
