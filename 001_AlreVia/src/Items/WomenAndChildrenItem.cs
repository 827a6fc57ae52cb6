/*
 * JSON model with two levels of nesting: each Content carries a summary, a thumbnail and its own
 * list of Body links, and the top level holds a title and those Content entries.
 */
using AlreVia.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace AlreVia.Items
{
    public class WomenAndChildrenItem
    {
        /// <summary>
        /// Link entry inside a Content.
        /// </summary>
        public class Body
        {
            /// <summary>
            /// タイトル
            /// </summary>
            [JsonProperty("title")]
            public String Title { get; set; }
            /// <summary>
            /// リンク先アドレス
            /// </summary>
            [JsonProperty("url")]
            public String Url { get; set; }
        }

        /// <summary>
        /// Summary entry; the JSON key "thumnail" must stay spelled as the server sends it.
        /// </summary>
        public class Content
        {
            /// <summary>
            /// タイトル
            /// </summary>
            [JsonProperty("title")]
            public String Title { get; set; }

            /// <summary>
            /// 詳細
            /// </summary>
            [JsonProperty("summary")]
            public String Summary { get; set; }

            /// <summary>
            /// サムネイル
            /// </summary>
            [JsonProperty("thumnail")]
            public String Thumnail { get; set; }

            /// <summary>
            /// A null or empty thumbnail falls back to the bundled "ic_inco" image; otherwise
            /// WebRequest.GetUrl builds the address.
            /// </summary>
            [JsonIgnore]
            public string ThumnailImage { get => string.IsNullOrEmpty(Thumnail) ? "ic_inco" : WebRequest.GetUrl(Thumnail, false); }

            /// <summary>
            /// 詳細表示順位
            /// </summary>
            [JsonProperty("detailRank")]
            public Int32 DetailRank { get; set; }

            /// <summary>
            /// Body
            /// </summary>
            [JsonProperty("contents")]
            public List<Body> Contents { get; set; }
        }

        /// <summary>
        /// タイトルのみの表示
        /// </summary>
        [JsonProperty("title")]
        public String Title { get; set; }

        /// <summary>
        /// 指示アドレスかリストの表示
        /// </summary>
        [JsonProperty("contents")]
        public List<Content> Contents { get; set; }
    }
}
