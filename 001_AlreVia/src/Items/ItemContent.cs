namespace AlreVia.Items
{
    /// <summary>
    /// サイバーセキュリティの記事・動画
    /// </summary>
    public class ItemContent
    {
        /// <summary>
        /// タイトル
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 概要
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// サムネイル画像のURL
        /// </summary>
        public string ThumnailUrl { get; set; }

        /// <summary>
        /// アイコン画像のURL
        /// </summary>
        public string IconUrl { get; set; }

        /// <summary>
        /// 表示するページ（サーバー上のパス）、動画のURL
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// リンク先（絶対URL、自ホストならアプリ内で Url を開く）
        /// </summary>
        public string LinkUrl { get; set; }
    }
}
