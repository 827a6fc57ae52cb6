namespace AlreVia.Pages.Home
{
    /// <summary>
    /// ホームに表示するアクション
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// わが家まもろーる（犯罪発生検知アプリ）
        /// </summary>
        Sounds,

        /// <summary>
        /// おねがいノート
        /// </summary>
        Notice,

        /// <summary>
        /// 紙芝居
        /// </summary>
        Movies,

        /// <summary>
        /// いまから巡回
        /// </summary>
        Checklist,

        /// <summary>
        /// じゅとロール応援マップ
        /// </summary>
        Effort,

        /// <summary>
        /// のぞき見トンボ（通報アプリ）
        /// </summary>
        Tweet
    }
}
