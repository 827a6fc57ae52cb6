/*
 * Holds three long values read from the JSON keys area, pb and ps.
 */
using Newtonsoft.Json;

namespace AlreVia.Items
{
    public class RevisionMap
    {
        [JsonProperty("area")]
        public long Area { get; set; }

        [JsonProperty("pb")]
        public long Pb { get; set; }

        [JsonProperty("ps")]
        public long Ps { get; set; }
    }
}
