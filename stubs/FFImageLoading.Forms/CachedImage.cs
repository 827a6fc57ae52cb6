// Stand-in for FFImageLoading.Forms' CachedImage: a plain Forms image; the cache settings are kept.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        /// <summary>How long the loaded image stays in the cache.</summary>
        public TimeSpan? CacheDuration { get; set; }

        /// <summary>Whether loading the image skips re-laying out the view.</summary>
        public new bool DisableLayout { get; set; }
    }
}
