namespace AlreVia.VideoLibrary
{
    /// <summary>
    /// 再生する動画
    /// </summary>
    public abstract class VideoSource
    {
        /// <summary>
        /// URLの動画
        /// </summary>
        public static VideoSource FromUri(string uri)
        {
            return new Views.UriVideoSource { Uri = uri };
        }
    }
}
