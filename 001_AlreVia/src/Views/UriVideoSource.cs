using AlreVia.VideoLibrary;

namespace AlreVia.Views
{
    /// <summary>
    /// URLの動画
    /// </summary>
    public class UriVideoSource : VideoSource
    {
        /// <summary>
        /// 動画のURL
        /// </summary>
        public string Uri { get; set; }
    }
}
