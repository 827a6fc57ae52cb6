using System.Globalization;


namespace AlreVia.Service
{
    /// <summary>
    /// 言語ローカライズ
    /// </summary>
    public interface ILocalize
    {
        /// <summary>
        /// カルチャー取得
        /// </summary>
        /// <returns>The current culture info.</returns>
        CultureInfo GetCurrentCultureInfo();

        /// <summary>
        /// ロケール
        /// </summary>
        /// <param name="cl">Cl.</param>
        void SetLocale(CultureInfo cl);
    }
}
