/*
 * Describes one investigation case with its police station contact data and an optional list of
 * InvestigationDetail steps; Thumbnail builds the icon address the same way InvestigationDetail
 * builds Image.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using AlreVia.Http;

namespace AlreVia.Items
{
    /// <summary>
    ///  GET items
    /// </summary>
    public class InvestigationItem
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("details_of_case")]
        public string DetailsOfCase { get; set; }

        [JsonProperty("police_station_id")]
        public int PoliceStationId { get; set; }

        [JsonProperty("police_station")]
        public string PoliceStation { get; set; }

        [JsonProperty("police_address")]
        public string PoliceAddress { get; set; }

        [JsonProperty("police_tel")]
        public string PoliceTel { get; set; }

        [JsonProperty("icon_url")]
        public string IconUrl { get; set; }

        [JsonIgnore]
        public string Thumbnail
        {
            get
            {
                // A null or empty IconUrl yields an empty string, so bindings receive "" instead
                // of a bare "files/" address.
                if (string.IsNullOrEmpty(this.IconUrl))
                {
                    return "";
                }
                return WebRequest.GetUrl("files/" + IconUrl, false);
            }
        }

        [JsonProperty("registration")]
        public string Registration { get; set; }

        /// <summary>
        /// Updated is read as a number and Registration as raw text; no date parsing happens in
        /// this class.
        /// </summary>
        [JsonProperty("updated")]
        public double Updated { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore a JSON null leaves Detail unset, so it stays null and
        /// readers must check for that before iterating.
        /// </summary>
        [JsonProperty("detail", NullValueHandling = NullValueHandling.Ignore)]
        public List<InvestigationDetail> Detail { get; set; }
    }
}
