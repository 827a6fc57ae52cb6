/*
 * One quiz question read from JSON with short keys: q for the question, a for the answer and e for
 * the explanation.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace AlreVia.Items
{
    public class Quiz
    {
        [JsonProperty("id")]
        public int ID { get; set; }
        ///<summary>
        ///　質問文
        ///</summary>
        [JsonProperty("q")]
        public string Question { get; set; }
        ///<summary>
        ///　解答 trueなら1, falseなら0
        ///</summary>
        [JsonProperty("a")]
        public int Answer { get; set; }
        /// <summary>
        /// Category and Level arrive as strings under the keys c and level.
        /// </summary>
        [JsonProperty("c")]
        public string Category { get; set; }
        [JsonProperty("level")]
        public string Level { get; set; }
        ///<summary>
        ///　解説文
        ///</summary>
        [JsonProperty("e")]
        public string Explanation { get; set; }
    }
}
