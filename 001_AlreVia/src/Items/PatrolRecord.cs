namespace AlreVia.Items
{
    /// <summary>
    /// パトロール1回分の記録（サーバーが計算したポイント）。送信待ちとして App.Requests に入れる
    /// </summary>
    public class PatrolRecord
    {
        /// <summary>
        /// 記録（summary/patrol に送る JSON）
        /// </summary>
        public string Json { get; private set; }

        public PatrolRecord(string json)
        {
            Json = json;
        }
    }
}
