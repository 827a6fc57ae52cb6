namespace AlreVia.Service
{
    /// <summary>
    /// 電話ダイヤルインターフェース
    /// </summary>
    public interface IDialer
    {
        /// <summary>
        /// 電話ダイヤル
        /// </summary>
        /// <returns><c>true</c>, if was dialed, <c>false</c> otherwise.</returns>
        /// <param name="number">Number.</param>
        bool Dial(string number);
    }
}
