using Newtonsoft.Json;

namespace AlreVia.Items
{
    /// <summary>
    /// One row of a POWER ranking. PatrolRankItem.MyRank holds the user's own row in this form.
    /// </summary>
    public class RankingItem
    {
        /// <summary>
        /// ランキング順位
        /// </summary>
        [JsonProperty("rank")]
        public int Rank { get; set; }

        /// <summary>
        /// ランキングの指標となるPOWER数値
        /// </summary>
        [JsonProperty("point")]
        public int Point { get; set; }

        /// <summary>
        /// 使用したPOWERの数値
        /// </summary>
        [JsonProperty("use_point")]
        public int UsePoint { get; set; }

        /// <summary>
        /// タイトル
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
