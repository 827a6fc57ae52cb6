namespace AlreVia.Service
{
    /// <summary>
    /// 入力ダイアログの結果
    /// </summary>
    public class EntryAlertResult
    {
        /// <summary>
        /// キャンセルされたかどうか
        /// </summary>
        public bool IsCanceled { get; set; }

        /// <summary>
        /// 入力された文字列
        /// </summary>
        public string Text { get; set; }
    }
}
