// Stand-in for the device behind Xamarin.Essentials: the one place the phone stand-in sets what this
// device answers (its location, permission answers, the main thread, the platform name) and where the
// URIs handed to other apps are recorded. Not part of the real library.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class DeviceHost
    {
        /// <summary>The device's current location; null while it has no fix.</summary>
        public static Location Location { get; set; }

        /// <summary>Permission answers by permission name (e.g. "LocationWhenInUse", "Camera"); a name not listed is granted.</summary>
        public static Dictionary<string, PermissionStatus> PermissionAnswers { get; } = new Dictionary<string, PermissionStatus>();

        /// <summary>Runs an action on the main thread (default: the Forms main loop).</summary>
        public static Action<Action> Dispatcher { get; set; } = Xamarin.Forms.Device.BeginInvokeOnMainThread;

        /// <summary>The platform name DeviceInfo reports.</summary>
        public static string PlatformName { get; set; } = "Android";

        /// <summary>What was last handed to another app: "launcher" or "browser".</summary>
        public static string LastOpenedKind { get; private set; }

        /// <summary>The URI last handed to another app.</summary>
        public static Uri LastOpenedUri { get; private set; }

        /// <summary>Called with the kind and URI each time one is handed to another app.</summary>
        public static Action<string, Uri> Opened { get; set; }

        public static PermissionStatus GetPermission(string name)
        {
            return PermissionAnswers.TryGetValue(name, out var status) ? status : PermissionStatus.Granted;
        }

        internal static void Open(string kind, Uri uri)
        {
            LastOpenedKind = kind;
            LastOpenedUri = uri;
            Opened?.Invoke(kind, uri);
        }
    }
}
