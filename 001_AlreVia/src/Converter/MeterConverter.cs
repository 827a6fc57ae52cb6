/*
 * Formats a distance in meters for display, either through a binding or by calling the static
 * Convert. Null, empty or unparseable input gives an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlreVia.Converter
{
    public class MeterConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static string Convert(object value, object parameter = null)
        {
            string val = value==null? "" : value.ToString();
            if(string.IsNullOrEmpty(val))
            {
                return "";
            }

            double ret;
            if (double.TryParse(val, out ret))
            {
                // Values above 1000 switch to kilometers with one decimal: 1500 gives "1.5 km",
                // 1000 stays "1,000 m" and 250.6 gives "251 m". Separators follow the current
                // culture.
                if(ret > 1000)
                {
                    return (ret / 1000.0).ToString("###,##0.0 km");
                }
                else
                {
                    return ret.ToString("###,##0 m");
                }
            }
            return "";
        }
    }
}
