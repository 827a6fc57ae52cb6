/*
 * Gathers a snapshot of device and app facts for shared code through the Xamarin.Forms dependency
 * service. The snapshot covers the OS release, manufacturer and model, package name and version,
 * screen density, screen size in density-independent units, the WebView user agent with the app
 * version appended, and the current thread culture.
 */
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Webkit;
using AlreVia.Service;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.DeviceInfoService))]
namespace AlreVia.Droid.Service
{
    public class DeviceInfoService : IDeviceInfo
    {
        public DeviceInfo Get()
        {
            // deviceId is the fixed value 2 on every call.
            var deviceId = 2;
            var cultureInfo = Thread.CurrentThread.CurrentCulture;
            var os = "Android" + Build.VERSION.Release;
            var machineName = Build.Manufacturer + " " + Build.Model;
            var context = Application.Context;
            var packaageName = context.PackageManager.GetPackageInfo(context.PackageName, 0).PackageName;
            var versionName = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            var versionNumber = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode.ToString();
            var metrics = context.ApplicationContext.Resources.DisplayMetrics;
            var density = metrics.Density;
            var imageDirName = "";
            // The drawable bucket is picked by threshold: density 2.75 gives drawable-xxhdpi, 1.0
            // gives drawable-mdpi, and anything below 1 gives drawable-ldpi.
            if (density >= 3.5)
                imageDirName = "drawable-xxxhdpi";
            else if (density >= 2.5)
                imageDirName = "drawable-xxhdpi";
            else if (density >= 2)
                imageDirName = "drawable-xhdpi";
            else if (density >= 1.5)
                imageDirName = "drawable-hdpi";
            else if (density >= 1)
                imageDirName = "drawable-mdpi";
            else
                imageDirName = "drawable-ldpi";

            // Dividing pixels by density gives dp, e.g. 2400 px at density 3.0 is 800.
            var Height = metrics.HeightPixels / density;
            var Width = metrics.WidthPixels / density;
            // Reads the default user agent from a new WebView's settings and appends "
            // AppVersion/<versionName> AppBuild/<versionCode>".
            var userAgent = new WebView(Application.Context).Settings.UserAgentString + " AppVersion/" + versionName + " AppBuild/" + versionNumber;
            
            return new DeviceInfo(packaageName, deviceId, os, machineName, versionName, versionNumber, "-", userAgent, density, imageDirName, Width, Height, cultureInfo);
        }
    }
}
