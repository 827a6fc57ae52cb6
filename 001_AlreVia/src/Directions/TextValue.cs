using Newtonsoft.Json;

namespace AlreVia.Directions
{
    /// <summary>
    /// 表示用の文字列（距離、時間）
    /// </summary>
    public class TextValue
    {
        /// <summary>
        /// 表示する文字列（例 "1.2 km"、"15分"）
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
