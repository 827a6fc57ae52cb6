/*
 * Binding converter that returns true when the value's text is still non-empty after every
 * occurrence of the parameter text is removed. For example, value "--" with parameter "-" gives
 * false, and a null value gives false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlreVia.Converter
{
    public class StringEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var param = parameter == null ? "" : parameter.ToString();
            var tex = value != null ? value.ToString() : "";

            if (!string.IsNullOrEmpty(param))
            {
                tex = tex.Replace(param, "");
            }

            return !string.IsNullOrEmpty(tex);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
