using System;
namespace AlreVia.Service
{
    /// <summary>
    /// オープン(ブラウザ)インターフェース
    /// </summary>
    public interface IOpenLink
    {
        /// <summary>
        /// ブラウザ起動
        /// </summary>
        /// <returns><c>true</c>, if was opened, <c>false</c> otherwise.</returns>
        /// <param name="uri">URL.</param>
        bool Open(Uri uri);
    }
}
