/*
 * A View with one bindable string for a video's URI, null by default. This code does not parse the
 * string or show anything; whatever renders the view handles display.
 */
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 動画(SourceのURI)を操作ボタン付きで表示するビュー
    /// </summary>
    public class Video : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(Video), null);

        /// <summary>
        /// 動画のURI
        /// </summary>
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
