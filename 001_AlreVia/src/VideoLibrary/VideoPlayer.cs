using AlreVia.Views;

namespace AlreVia.VideoLibrary
{
    /// <summary>
    /// 動画プレーヤー(MovieViewとして再生される)
    /// </summary>
    public class VideoPlayer : MovieView
    {
    }
}
