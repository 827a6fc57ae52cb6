namespace AlreVia.Service
{
    /// <summary>
    /// プラットフォームの言語（"ja-JP" など）
    /// </summary>
    public class PlatformCulture
    {
        /// <summary>
        /// 言語コード（"ja-JP" の "ja"）
        /// </summary>
        public string LanguageCode { get; private set; }

        public PlatformCulture(string platformCultureString)
        {
            LanguageCode = platformCultureString.Split('-')[0];
        }
    }
}
