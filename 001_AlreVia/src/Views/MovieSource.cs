namespace AlreVia.Views
{
    /// <summary>
    /// MovieViewの動画の元
    /// </summary>
    public abstract class MovieSource
    {
    }

    /// <summary>
    /// URIの動画
    /// </summary>
    public class UriVideoSource : MovieSource
    {
        public string Uri { get; set; }
    }

    /// <summary>
    /// アプリ内ファイルの動画
    /// </summary>
    public class FileVideoSource : MovieSource
    {
        public string File { get; set; }
    }
}
