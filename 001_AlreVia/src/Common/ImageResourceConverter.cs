/*
 * Turns a bound image name into a full PNG path under the app's "images" directory for
 * Xamarin.Forms bindings. The interface Convert forwards to the static Convert, which can also be
 * called directly: it applies the optional format parameter to the value, puts the directory from
 * App.FileService in front and, on iOS with a density above 1, adds App.MyDevice.DensityString
 * before ".png". ConvertBack is not supported and throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlreVia.Common
{
    /// <summary>
    /// 画像名をコントロールに読み込むイメージパスに変換するコンバータ
    /// </summary>
    public class ImageResourceConverter : IValueConverter
    {
        /// <summary>
        /// 変換
        /// </summary>
        /// <returns>The convert.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter);
        }

        /// <summary>
        /// 逆変換
        /// </summary>
        /// <returns>The convert back.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 変換処理
        /// "{0}"変数含みフォーマット取得し、画像パスの変更を行う
        /// </summary>
        /// <param name="value">取得値</param>
        /// <param name="targetType">型名取しない</param>
        /// <param name="parameter">書式取得</param>
        /// <returns>変換値</returns>
        public static string Convert(object value, Type targetType, object parameter)
        {
            var val = value.ToString();
            var param = "";

            if (parameter != null)
            {
                param = parameter.ToString();
                // A parameter without "{" gets "{0}" appended, so it works as a prefix: parameter
                // "icon_" with value "home" gives "icon_home". A parameter such as "btn_{0}_on" is
                // used as the format as it is.
                if (!param.Contains("{") && !param.Contains("{"))
                {
                    param += "{0}";
                }
            }
            if (!string.IsNullOrEmpty(param))
            {
                val = string.Format(param, val);
            }

            var dir = App.FileService.CreatePathToFile("images", "");
            var density = "";
            if (Device.RuntimePlatform.Equals("iOS")&& App.MyDevice.Density > 1)
            {
                density = App.MyDevice.DensityString;
            }
            // The result has the form "<dir>/<name><density>.png"; with value "home" and no
            // parameter on Android this is "<dir>/home.png".
            return string.Format("{0}/{1}{2}.png", dir, val, density);
        }
    }
}
