/*
 * A saved, named location persisted in SQLite.
 */
using Newtonsoft.Json;
using SQLite;
using Xamarin.Essentials;

namespace AlreVia.Items
{
    public class MyLocation
    {
        /// <summary>
        /// AutoIncrement lets SQLite assign Order on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement, JsonProperty("int")]
        public int Order { get; set; }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [Ignore,JsonIgnore]
        public string Subtitle {
            get {
                // Latitude comes first, so 35.5 and 139.25 give "35.5, 139.25"; Ignore keeps this
                // property out of the table.
                return string.Format ("{0}, {1}", this.Latitude, this.Longitude);
            }
        }
    }
}
