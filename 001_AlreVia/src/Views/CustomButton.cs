/*
 * Button whose Image property is another name for ImageSource; both read and write the same value.
 */
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 画像(Image)を持つButton
    /// </summary>
    public class CustomButton : Button
    {
        /// <summary>
        /// ボタンの画像
        /// </summary>
        public ImageSource Image
        {
            get { return ImageSource; }
            set { ImageSource = value; }
        }
    }
}
