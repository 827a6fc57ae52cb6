using Xamarin.Forms;

namespace AlreVia.VideoLibrary
{
    /// <summary>
    /// 動画プレーヤー
    /// </summary>
    public class VideoPlayer : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer), null);

        /// <summary>
        /// 再生する動画
        /// </summary>
        public VideoSource Source
        {
            get { return (VideoSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
