/*
 * An Image with an extra bindable string, ImageSource, which is null by default. It is separate
 * from the Image's own Source property, and this code does not copy one into the other.
 */
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 幅に合わせて高さを決める画像、ImageSourceはURLかファイルのパス
    /// </summary>
    public class LargeImage : Image
    {
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(string), typeof(LargeImage), null);

        /// <summary>
        /// 画像のURLまたはファイルのパス
        /// </summary>
        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }
    }
}
