/*
 * Converts the Android default locale to a .NET CultureInfo and applies a chosen culture to the
 * current thread. GetCurrentCultureInfo turns a locale such as en_US into en-US and remaps a few
 * codes through AndroidToDotnetLanguage. When CultureInfo rejects the name, it retries with the
 * language code from PlatformCulture and finally falls back to "en".
 */
using System;
using System.Globalization;
using System.Threading;

using Java.Util;

using AlreVia.Service;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.LocalizationService))]
namespace AlreVia.Droid.Service
{
    public class LocalizationService : ILocalize
    {
        public void SetLocale(CultureInfo ci)
        {
            // Only the calling thread changes; other threads keep their cultures.
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        public System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            var netLanguage = "en";
            var androidLocale = Locale.Default;
            // Example: locale "in_ID" becomes "in-ID", which AndroidToDotnetLanguage maps to
            // "id-ID".
            netLanguage = AndroidToDotnetLanguage(androidLocale.ToString().Replace("_", "-"));

            System.Globalization.CultureInfo ci = null;
            try
            {
                ci = new System.Globalization.CultureInfo(netLanguage);
            }
            catch (System.Globalization.CultureNotFoundException)
            {
                try
                {
                    var platCulture = new PlatformCulture(netLanguage);
                    ci = new System.Globalization.CultureInfo(ToDotnetFallbackLanguage(platCulture));
                }
                catch (System.Globalization.CultureNotFoundException)
                {
                    ci = new System.Globalization.CultureInfo("en");
                }
            }
            return ci;
        }

        string AndroidToDotnetLanguage(string androidLanguage)
        {
            var netLanguage = androidLanguage;

            // The Malay locales for Brunei, Malaysia and Singapore all become the neutral "ms";
            // every name not listed passes through unchanged.
            switch (androidLanguage)
            {
                case "ms-BN":
                case "ms-MY":
                case "ms-SG":
                    netLanguage = "ms";
                    break;
                case "in-ID":
                    netLanguage = "id-ID";
                    break;
                case "gsw-CH":
                    netLanguage = "de-CH";
                    break;
            }

            return netLanguage;
        }

        string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            var netLanguage = platCulture.LanguageCode;

            if (platCulture.LanguageCode == "gsw")
            {
                netLanguage = "de-CH"; // equivalent to German (Switzerland) for .NET Standard
            }
            return netLanguage;
        }
    }
}
