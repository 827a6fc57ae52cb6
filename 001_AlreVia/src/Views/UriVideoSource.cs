/*
 * Video source that carries its URI as a plain, unparsed string.
 */
using AlreVia.VideoLibrary;

namespace AlreVia.Views
{
    /// <summary>
    /// URIの動画
    /// </summary>
    public class UriVideoSource : VideoSource
    {
        public string Uri { get; set; }
    }
}
