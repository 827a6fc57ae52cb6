/*
 * Opens this app's system details settings screen through the application details intent, using a
 * package URI built from the app's package name.
 */
using System;
using Android.Content;
using Android.Net;
using AlreVia.Service;
using Xamarin.Forms;
using Android.App;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.OpenSettingService))]
namespace AlreVia.Droid.Service
{
    public class OpenSettingService : IOpenSettings
    {
        public void OpenSettings()
        {
            Forms.Context.StartActivity(new Intent("android.settings.APPLICATION_DETAILS_SETTINGS", Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName)));
        }
    }
}
