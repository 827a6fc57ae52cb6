// Stands in for Plugin.CurrentActivity and the platform-side Init calls of the outside libraries that 002 makes
// (FFImageLoading, Rg.Plugins.Popup, Xamarin.Forms.GoogleMaps, ZXing.Net.Mobile), plus the namespaces 002 imports
// without using a type from them (Rg.Plugins.Popup.Pages comes with the popup library).
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.StandIn;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public class CrossCurrentActivity
    {
        private static readonly ICurrentActivity Shared = new CurrentActivityImplementation();

        public static ICurrentActivity Current => Shared;

        /// <summary>The activity on top of the device's activity stack, unless one was set.</summary>
        private sealed class CurrentActivityImplementation : ICurrentActivity
        {
            private WeakReference<Activity> set;

            public Activity Activity
            {
                get => set != null && set.TryGetTarget(out var activity) && !activity.IsDestroyed ? activity : AndroidDevice.CurrentActivity;
                set => set = value == null ? null : new WeakReference<Activity>(value);
            }
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer
    {
        internal static bool Initialized { get; private set; }

        public static void Init(bool? enableFastRenderer)
        {
            Initialized = true;
        }
    }
}

namespace Xamarin
{
    public static class FormsGoogleMaps
    {
        internal static bool IsInitialized { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            IsInitialized = true;
        }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        internal static global::Android.App.Application Application { get; private set; }

        public static void Initialize(global::Android.App.Application app)
        {
            Application = app;
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        internal static bool Initialized { get; private set; }

        public static void Init()
        {
            Initialized = true;
        }
    }
}

namespace Rg.Plugins.Popup
{
    /// <summary>The popup library's platform side: back closes the top popup before anything else.</summary>
    public static class Popup
    {
        internal static Context Context { get; private set; }

        public static void Init(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// With a popup open, the top popup gets the back press and is popped unless it handles it; returns true.
        /// Otherwise runs the handler and returns false.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var popups = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                if (!popups[popups.Count - 1].SendBackButtonPressed())
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                }
                return true;
            }
            backPressedHandler?.Invoke();
            return false;
        }
    }
}

namespace Xamarin.Forms.GoogleMaps.Android
{
    /// <summary>Marks the namespace, which 002 imports for the map's platform side.</summary>
    public static class PlatformMapNamespace
    {
    }
}

namespace Android.Locations
{
    /// <summary>Marks the namespace, which 002 imports without using a type from it.</summary>
    public static class LocationsNamespace
    {
    }
}

namespace Android.Views.Animations
{
    /// <summary>Marks the namespace, which 002 imports without using a type from it.</summary>
    public static class AnimationsNamespace
    {
    }
}

namespace AndroidX.AppCompat.Widget
{
    /// <summary>Marks the namespace, which 002 imports without using a type from it.</summary>
    public static class AppCompatWidgetNamespace
    {
    }
}

namespace AndroidX.Fragment.App
{
    /// <summary>Marks the namespace, which 002 imports without using a type from it.</summary>
    public static class FragmentNamespace
    {
    }
}

namespace AndroidX.ViewPager.Widget
{
    /// <summary>Marks the namespace, which 002 imports without using a type from it.</summary>
    public static class ViewPagerNamespace
    {
    }
}

namespace Google.Android.Material.TextField
{
    /// <summary>Marks the namespace, which 002 imports without using a type from it.</summary>
    public static class TextFieldNamespace
    {
    }
}
