using System;
using System.IO;
using System.Reflection;
using AlreVia.Effect;
using AlreVia.Droid;
using AlreVia.Droid.Effect;
using AlreVia.Droid.Renderers;
using AlreVia.Service;
using Android.StandIn;
using Xamarin.Forms;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>
    /// The start the platform makes: the launcher runs MainActivity, which brings up the app with its services.
    /// </summary>
    public class AndroidHeadTests
    {
        static readonly Type[] Services =
        {
            typeof(IAddressBook), typeof(IBadge), typeof(IDeliveredNotifications), typeof(IDeviceInfo), typeof(IDialer),
            typeof(IEntryAlert), typeof(IExternalLink), typeof(IFile), typeof(IFlashLight), typeof(IGeofence),
            typeof(ILocalize), typeof(IMapLabel), typeof(INotification), typeof(IOpenLink), typeof(IOpenSettings),
            typeof(IPdfViewer), typeof(IPushExtention), typeof(IScan), typeof(ISQLite), typeof(ISharedPreference),
            typeof(ISound), typeof(IStatusBar), typeof(IStorage),
        };

        [Fact]
        public void MainActivity_starts_the_app_with_its_services()
        {
            // A fresh device: the app's storage (HOME) in a new folder.
            var device = Directory.CreateTempSubdirectory("alrevia-device-").FullName;
            var home = Environment.GetEnvironmentVariable("HOME");
            Environment.SetEnvironmentVariable("HOME", device);
            try
            {
                AndroidDevice.DataDirectory = device;
                MainLoop.Attach();

                AndroidDevice.Launch(typeof(MainActivity).Assembly);

                Assert.True(MainLoop.WaitFor(() => Application.Current is App, TimeSpan.FromSeconds(60)));
                Assert.IsType<MainActivity>(AndroidDevice.CurrentActivity);
                foreach (var service in Services)
                {
                    var get = typeof(DependencyService).GetMethod(nameof(DependencyService.Get)).MakeGenericMethod(service);
                    Assert.True(get.Invoke(null, new object[] { DependencyFetchTarget.GlobalInstance }) != null, service.Name + " is not registered");
                }
                // The device details come from the platform and the shipped manifest.
                Assert.Equal("1.0", App.MyDevice.AppVersion);
                Assert.Equal("1", App.MyDevice.AppBuild);
                // A first start shows the welcome pages in a navigation page, drawn by the renderer the head exports.
                Assert.IsType<CustomavigationPageRenderer>(Xamarin.Forms.Platform.Android.Platform.GetRenderer(Application.Current.MainPage));
                // 001's effects reach the head's platform effects.
                var inner = typeof(RoutingEffect).GetField("Inner", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.IsType<DropShadowEffect>(inner.GetValue(new ViewShadowEffect()));
                Assert.IsType<PlatformShadowEffect>(inner.GetValue(new ShadowEffect()));
                var list = new ListView();
                Sorting.SetIsSortable(list, true);
                Assert.IsType<ListViewSortableEffect>(Assert.Single(list.Effects));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(device, true);
            }
        }
    }
}
