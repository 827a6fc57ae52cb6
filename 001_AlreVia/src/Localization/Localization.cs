/*
 * Looks up localized strings in AppResources for the culture in UserSettings.Culture. XAML reaches
 * it through TranslateExtension and code through the Value extension method; both return "Error"
 * when the key is empty or has no resource.
 */
using System;
using System.Text;
using AlreVia.Config;
using AlreVia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Localization
{
    /// <summary>
    /// ContentProperty lets XAML pass the key as the extension's first unnamed argument.
    /// </summary>
    [ContentProperty("Key")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Key))
            {
                return "Error";
            }
            var ci = UserSettings.Culture;

            var value = AppResources.ResourceManager.GetString(Key, ci);

            return value ?? "Error";
        }
    }

    public static class Translate
    {
        public static string Value(this string Key)
        {
            if (string.IsNullOrEmpty(Key))
            {
                return "Error";
            }
            var ci = UserSettings.Culture;

            var value = AppResources.ResourceManager.GetString(Key, ci);

            return value == null ? "Error" : value.ToString();
        }
    }
}
