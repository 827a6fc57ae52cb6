// Stand-in for Xamarin.Essentials MainThread, DeviceInfo.Platform / DevicePlatform and the Android
// Platform hooks: the main thread and the platform name come from DeviceHost.
using System;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            DeviceHost.Dispatcher(action);
        }
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => new DevicePlatform(DeviceHost.PlatformName);
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string devicePlatform;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public DevicePlatform(string devicePlatform)
        {
            this.devicePlatform = devicePlatform;
        }

        public bool Equals(DevicePlatform other) => string.Equals(devicePlatform, other.devicePlatform);

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => devicePlatform == null ? 0 : devicePlatform.GetHashCode();

        public override string ToString() => devicePlatform ?? string.Empty;
    }

    /// <summary>
    /// The Android entry points the activity calls. The parameters are objects so that this assembly
    /// does not reference the Android stand-in (Activity, Bundle, Permission[]).
    /// </summary>
    public static class Platform
    {
        /// <summary>The activity given to Init.</summary>
        public static object CurrentActivity { get; private set; }

        public static void Init(object activity, object bundle)
        {
            CurrentActivity = activity;
        }

        /// <summary>
        /// Permission requests are answered at once from DeviceHost, so no request is left waiting
        /// for this result.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, object grantResults)
        {
        }
    }
}
