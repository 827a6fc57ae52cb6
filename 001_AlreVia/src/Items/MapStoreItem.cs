/*
 * A store pin that adds chain, store name, postal code and distance to MapPinItem's fields.
 */
using Newtonsoft.Json;
using AlreVia.Http;

namespace AlreVia.Items
{
    public class MapStoreItem : MapPinItem
    {
        [JsonProperty("chain_cord")]
        public int ChainCord { get; set; }

        [JsonProperty("chain_name")]
        public string ChainName { get; set; }

        [JsonProperty("store_name")]
        public string StoreName { get; set; }

        [JsonProperty("post_code")]
        public string PostCode { get; set; }

        /// <summary>
        /// Distance is read from the JSON "distance" key, not computed here.
        /// </summary>
        [JsonProperty("distance")]
        public double Distance { get; set; }
    }
}
