/*
 * Image with a bindable ImageColor that defaults to Transparent; the class only stores the color
 * and applies no tint itself.
 */
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 色付け(ImageColor)のできるImage、Transparentは色付けなし
    /// </summary>
    public class CustomImage : Image
    {
        public static readonly BindableProperty ImageColorProperty =
            BindableProperty.Create(nameof(ImageColor), typeof(Color), typeof(CustomImage), Color.Transparent);

        /// <summary>
        /// 画像の色
        /// </summary>
        public Color ImageColor
        {
            get { return (Color)GetValue(ImageColorProperty); }
            set { SetValue(ImageColorProperty, value); }
        }
    }
}
