using Xamarin.Forms;

namespace AlreVia.Service
{
    /// <summary>
    /// 紙芝居リーダーインターフェース
    /// </summary>
    public interface IPdfViewer
    {
        /// <summary>
        /// 表示ビュー取得
        /// </summary>
        /// <returns>The get.</returns>
        /// <param name="name">File name.</param>
        /// <param name="url">URL.</param>
        View Get(string name, string url);
    }
}
