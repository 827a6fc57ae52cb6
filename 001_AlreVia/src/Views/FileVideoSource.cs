/*
 * Video source that carries a file path as a plain string.
 */
using AlreVia.VideoLibrary;

namespace AlreVia.Views
{
    /// <summary>
    /// アプリ内ファイルの動画
    /// </summary>
    public class FileVideoSource : VideoSource
    {
        public string File { get; set; }
    }
}
