// Stand-in for Xamarin.Essentials Launcher and Browser: the URI is handed to DeviceHost, which records it.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            DeviceHost.Open("launcher", uri);
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
        }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            return OpenAsync(new Uri(uri), launchMode);
        }

        public static Task OpenAsync(Uri uri)
        {
            return OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            // Unlike the real Browser, which picks an in-app or external browser by launchMode,
            // this ignores launchMode and only records the URI.
            DeviceHost.Open("browser", uri);
            return Task.CompletedTask;
        }
    }
}
