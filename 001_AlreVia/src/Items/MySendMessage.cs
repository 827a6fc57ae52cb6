namespace AlreVia.Items
{
    /// <summary>
    /// SendMessage.SenderIsMe の値
    /// </summary>
    public static class MySendMessage
    {
        /// <summary>
        /// 受信したメッセージ
        /// </summary>
        public const int NO = 0;
    }
}
