/*
 * Notification payload with title, body, address code, and a position given both as coordinates
 * and as a Geometry.
 */
using Newtonsoft.Json;

namespace AlreVia.Items
{
    public class NotificationItem
    {
        /// <summary>
        /// Has no JsonProperty, so Newtonsoft matches it by the property name itself; without such
        /// a key it stays 0.
        /// </summary>
        public int IncidentType { get; set; }

        [JsonProperty("id")]
        public double Id { set; get; }

        [JsonProperty("title")]
        public string Title { set; get; }


        [JsonProperty("address_code")]
        public string AddressCode { set; get; }

        [JsonProperty("body")]
        public string Body { set; get; }

        [JsonProperty("latitude")]
        public double Latitude { set; get; }

        [JsonProperty("longitude")]
        public double Longitude { set; get; }
        [JsonProperty("geometry")]
        public Geometry Geometry { get; set; }

    }
}
