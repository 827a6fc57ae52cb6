using System.Collections.Generic;
using Newtonsoft.Json;

namespace AlreVia.Directions
{
    /// <summary>
    /// 経路の区間
    /// </summary>
    public class Leg
    {
        /// <summary>
        /// 距離
        /// </summary>
        [JsonProperty("distance")]
        public TextValue Distance { get; set; }

        /// <summary>
        /// 所要時間
        /// </summary>
        [JsonProperty("duration")]
        public TextValue Duration { get; set; }

        /// <summary>
        /// 道順
        /// </summary>
        [JsonProperty("steps")]
        public List<Step> Steps { get; set; }
    }
}
