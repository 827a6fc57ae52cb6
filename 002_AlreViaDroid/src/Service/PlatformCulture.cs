namespace AlreVia.Droid.Service
{
    /// <summary>
    /// Splits a culture name of the form "ll-CC" so that its language part can stand alone.
    /// </summary>
    public class PlatformCulture
    {
        public string LanguageCode { get; private set; }

        public PlatformCulture(string platformCultureString)
        {
            // "gsw-CH" gives "gsw"; a name without a region is its own language code.
            LanguageCode = platformCultureString.Split('-')[0];
        }
    }
}
