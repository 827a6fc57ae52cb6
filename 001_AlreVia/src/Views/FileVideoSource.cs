using AlreVia.VideoLibrary;

namespace AlreVia.Views
{
    /// <summary>
    /// アプリに入っている動画
    /// </summary>
    public class FileVideoSource : VideoSource
    {
        /// <summary>
        /// 動画のファイル名（例 "campaign.mp4"）
        /// </summary>
        public string File { get; set; }
    }
}
