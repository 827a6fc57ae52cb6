/*
 * A police station or police box pin, extending MapPinItem with geometry, access time and type
 * data.
 */
using Newtonsoft.Json;

namespace AlreVia.Items
{
    public class PoliceStationItem : MapPinItem
    {
        /// <summary>
        /// Two type constants, 1 and 2; PoliceType itself is read from JSON as a plain int.
        /// </summary>
        public const int STATION = 1;
        public const int BOX = 2;

        [JsonProperty("geometry")]
        public Geometry[] Geometry { get; set; }

        [JsonProperty("last_access")]
        public string LastAccess { get; set; }

        [JsonProperty("police_type")]
        public int PoliceType { get; set; }

        /// <summary>
        /// These five properties have no JsonProperty, so Newtonsoft matches them by their own
        /// names, and none of them raises PropertyChanged.
        /// </summary>
        public bool IsChecked { get; set; }

        public string AccessAt { get; set; }

        public string CheckColor { get; set; }

        public string Source { get; set; }

        public bool IsLoading { get; set; }

        [JsonProperty("type")]
        public string TypeName { set; get; }

        [JsonProperty("station")]
        public string Station { set; get; }
    }
}
