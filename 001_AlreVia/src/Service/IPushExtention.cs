namespace AlreVia.Service
{
    /// <summary>
    /// Push追加
    /// </summary>
    public interface IPushExtention
    {
        /// <summary>
        /// キーにてデータを取得
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="key">Key.</param>
        string GetString(string key);

        /// <summary>
        /// キーにてデータを保存
        /// </summary>
        /// <returns><c>true</c>, if string was set, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        bool SetString(string key, string value);
    }
}
