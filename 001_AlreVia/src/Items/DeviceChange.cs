using Newtonsoft.Json;

namespace AlreVia.Items
{
    /// <summary>
    /// 機種変更の結果（changedevice/change）
    /// </summary>
    public class DeviceChange
    {
        /// <summary>
        /// 引き継げたかどうか
        /// </summary>
        [JsonProperty("result")]
        public bool Result { get; set; }

        /// <summary>
        /// 引き継ぐユーザーID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// インコのレベル
        /// </summary>
        [JsonProperty("level")]
        public int Level { get; set; }

        /// <summary>
        /// インコのポイント
        /// </summary>
        [JsonProperty("point")]
        public int Point { get; set; }
    }
}
