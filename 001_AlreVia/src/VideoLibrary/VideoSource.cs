/*
 * Base type for video sources; FromUri returns a UriVideoSource that holds the given string
 * unchanged.
 */
using AlreVia.Views;

namespace AlreVia.VideoLibrary
{
    /// <summary>
    /// 動画の元(URIまたはファイル)
    /// </summary>
    public abstract class VideoSource
    {
        /// <summary>
        /// URIの動画
        /// </summary>
        public static VideoSource FromUri(string uri)
        {
            return new UriVideoSource { Uri = uri };
        }
    }
}
