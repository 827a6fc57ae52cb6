/*
 * JSON models for the home screen's news list, with items that also serve the news list. Each item
 * derives an image address from its relative path and a background color from its priority.
 */
using AlreVia.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlreVia.Items
{
    /// <summary>
    /// ホーム情報
    /// </summary>
    public class TopItems
    {
        /// <summary>
        /// ホーム情報
        /// </summary>
        [JsonProperty("news")]
        public List<AnnounceItems> News { get; set; }
    }

    /// <summary>
    /// こちらはトップページとニュースリストのモデル兼用
    /// </summary>
    public class AnnounceItems
    {
        /// <summary>
        /// ホームページID
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// 告知名
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 画像URL
        /// </summary>
        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// 優先順位
        /// </summary>
        [JsonProperty("priority")]
        public int Priority { get; set; }

        /// <summary>
        /// Prefixes the stored path with "files/" before WebRequest.GetActionUrl builds the
        /// address.
        /// </summary>
        [JsonIgnore]
        public string ImageUrlSource { get => WebRequest.GetActionUrl($@"files/{ImageUrl}", false); }

        /// <summary>
        /// リンク先URL
        /// </summary>
        [JsonProperty("app_url")]
        public string Url { get; set; }

        /// <summary>
        /// リンクタイプ(1：内部シートからAlreViaページ,2：内部システムブラウザ,3：外部ブラウザ)
        /// </summary>
        [JsonProperty("link_type")]
        public string LinkType { get; set; }

        /// <summary>
        /// 作成日
        /// </summary>
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }


        /// <summary>
        /// Priority 2 gives yellow, 3 pink, and every other value, including 1, white.
        /// </summary>
        public Color PriorityColor { get {
                switch (Priority)
                {
                    case 2:
                        return Color.Yellow;
                    case 3:
                        return Color.Pink;
                    default:
                        return Color.White;
                }
            } }
    }
}
