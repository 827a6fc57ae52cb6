namespace AlreVia.Pages
{
    /// <summary>
    /// 説明の状態
    /// </summary>
    public enum IntroStatus
    {
        /// <summary>
        /// 順番待ち
        /// </summary>
        Waiting,
        /// <summary>
        /// 説明中
        /// </summary>
        Active,
        /// <summary>
        /// 説明実行済み
        /// </summary>
        Done
    }
}
