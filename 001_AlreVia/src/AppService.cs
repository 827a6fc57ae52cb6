using System;
using Newtonsoft.Json;

namespace AlreVia
{
    /// <summary>
    /// サーバーの稼働情報（json/app.json）
    /// </summary>
    public class AppService
    {
        /// <summary>
        /// サービス終了日（この日から終了画面を表示する）
        /// </summary>
        [JsonProperty("end_of_service_date")]
        public DateTime EndOfServiceDate { get; set; }

        /// <summary>
        /// リソースのバージョン
        /// </summary>
        [JsonProperty("resource_version")]
        public ResourceVersionInfo ResourceVersion { get; set; }

        /// <summary>
        /// Android版の最新バージョン
        /// </summary>
        [JsonProperty("android")]
        public PlatformVersion Android { get; set; }

        /// <summary>
        /// iOS版の最新バージョン
        /// </summary>
        [JsonProperty("ios")]
        public PlatformVersion iOS { get; set; }

        /// <summary>
        /// リソースのバージョン情報
        /// </summary>
        public class ResourceVersionInfo
        {
            /// <summary>
            /// コンテンツ（contents.json）のバージョン
            /// </summary>
            [JsonProperty("contents")]
            public string Contents { get; set; }

            /// <summary>
            /// ヘルプページのバージョン
            /// </summary>
            [JsonProperty("help")]
            public string Help { get; set; }
        }

        /// <summary>
        /// プラットフォーム毎のバージョン情報
        /// </summary>
        public class PlatformVersion
        {
            /// <summary>
            /// 最新のビルド番号
            /// </summary>
            [JsonProperty("target_version")]
            public string TargetVersion { get; set; }

            /// <summary>
            /// 更新先のURL
            /// </summary>
            [JsonProperty("update_url")]
            public string UpdateUrl { get; set; }
        }
    }
}
