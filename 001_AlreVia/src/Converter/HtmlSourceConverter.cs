/*
 * Binding converter that returns Functions.GetPlaneHtml of an HTML string. A null, empty or
 * non-string value gives an empty string, and ConvertBack throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlreVia.Converter
{
    public class HtmlSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var html = value as string;
            if (string.IsNullOrEmpty(html))
            {
                return "";
            }
            return Functions.GetPlaneHtml(html);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
