using System.Collections.Generic;

namespace AlreVia.Items
{
    /// <summary>
    /// サイバーセキュリティ（json/cyber_security.json）
    /// </summary>
    public class CyberSecurity
    {
        /// <summary>
        /// お知らせ文
        /// </summary>
        public string InfoText { get; set; }

        /// <summary>
        /// 見出しごとの記事
        /// </summary>
        public List<ItemContentGroup> ContentsGroup { get; set; }

        /// <summary>
        /// 動画
        /// </summary>
        public List<ItemContent> Videos { get; set; }
    }
}
