/*
 * A content entry for a page, with rank, trigger, link, color strings, a display window and a
 * required flag.
 */
using System;
using Newtonsoft.Json;

namespace AlreVia.Items
{
    public class PageContentsItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        
        [JsonProperty("rank")]
        public int Rank { get; set; }

        [JsonProperty("trigger")]
        public int Trigger { get; set; }

        [JsonProperty("type_name")]
        public string TypeName { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("link_url")]
        public string LinkUrl { get; set; }

        /// <summary>
        /// #FF0000
        /// </summary>
        [JsonProperty("font_color")]
        public string  FontColor { get; set; }

        /// <summary>
        /// #ffffff
        /// </summary>
        [JsonProperty("back_color")]
        public string BackColor { get; set; }

        /// <summary>
        /// "2020-10-01 00:00:00" : is sample
        /// </summary>

        [JsonProperty("start_at")]
        public DateTime StartAt { get; set; }

        /// <summary>
        /// "2020-10-01 00:00:00" : is sample
        /// </summary>
        [JsonProperty("end_at")]
        public DateTime EndAt { get; set; }

        /// <summary>
        /// 1:androidは必要
        /// </summary>
        [JsonProperty("required")]
        public int Required { get; set; }
    }
}
