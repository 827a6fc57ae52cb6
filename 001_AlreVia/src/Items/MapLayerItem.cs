/*
 * One map layer entry from the API with its icon address and last update text.
 */
using Newtonsoft.Json;
using AlreVia.Http;

namespace AlreVia.Items
{
    public class MapLayerItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("geom_type")]
        public int GeomType { get; set; }

        [JsonProperty("icon_url")]
        public string IconUrl { get; set; }

        [JsonProperty("last_update")]
        public string LastUpdate { get; set; }

        /// <summary>
        /// Has neither JsonProperty nor JsonIgnore, so serialization uses the name IconFilePath
        /// itself.
        /// </summary>
        public string IconFilePath { get; set; }
    }
}
