using Newtonsoft.Json;

namespace AlreVia.Directions
{
    /// <summary>
    /// 道順の1つ
    /// </summary>
    public class Step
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
        /// 開始地点
        /// </summary>
        [JsonProperty("start_location")]
        public LatLng StartLocation { get; set; }

        /// <summary>
        /// 案内文（HTML）
        /// </summary>
        [JsonProperty("html_instructions")]
        public string HtmlInstructions { get; set; }

        /// <summary>
        /// 案内文（タグを除いた文字列）
        /// </summary>
        [JsonIgnore]
        public string SourceText => Functions.HtmlTagAllDelete(HtmlInstructions);
    }
}
