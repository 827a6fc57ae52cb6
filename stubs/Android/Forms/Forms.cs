// Stands in for Xamarin.Forms.Platform.Android's start-up (Forms.Init, ExportRendererAttribute) and its platform
// services: the main loop, timers, ticker, named sizes, hashes, storage and native sizes that Forms core asks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.StandIn;
using Xamarin.Forms.Internals;
using XFPA = Xamarin.Forms.Platform.Android;
using AContext = Android.Content.Context;
using ABundle = Android.OS.Bundle;

namespace Xamarin.Forms
{
    /// <summary>Registers a renderer (or cell renderer) class for a Forms element class.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        private static bool initialized;

        /// <summary>The context passed to the latest Init.</summary>
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static AContext Context { get; private set; }

        internal static bool IsInitialized => initialized;

        /// <summary>
        /// Sets up Forms on this platform the first time: platform services, device info, the system styles, the
        /// stock renderers, then every [ExportRenderer], [ExportEffect] and [Dependency] of the loaded assemblies.
        /// Each call makes the context the current one.
        /// </summary>
        public static void Init(AContext activity, ABundle bundle)
        {
#pragma warning disable CS0618
            Context = activity;
#pragma warning restore CS0618
            if (initialized)
            {
                return;
            }
            initialized = true;
            MainLoop.AttachIfNeeded();
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // In this stub the idiom is always Phone, unlike Xamarin.Forms, which picks phone,
            // tablet, TV or watch from the device's configuration.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            XFPA.Platform.RegisterStockRenderers();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }

    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(AndroidDevice.WidthPixels, AndroidDevice.HeightPixels);
        public override Size ScaledScreenSize => new Size(AndroidDevice.WidthPixels / AndroidDevice.Density, AndroidDevice.HeightPixels / AndroidDevice.Density);
        public override double ScalingFactor => AndroidDevice.Density;
    }

    /// <summary>The system styles Forms' Device.Styles name, in the device's text sizes.</summary>
    internal sealed class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            void Add(string key, double size, FontAttributes attributes = FontAttributes.None)
            {
                var style = new Style(typeof(Label));
                style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = size });
                style.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = attributes });
                dictionary[key] = style;
            }
            // These sizes are fixed numbers in this stub, unlike Xamarin.Forms, which reads them
            // from the theme's text appearances.
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return dictionary;
        }
    }

    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        /// <summary>Off the main thread, as the platform answers (Forms then posts its animations to the main loop).</summary>
        public bool IsInvokeRequired => !MainLoop.IsMainThread;

        /// <summary>
        /// Always Light in this stub, unlike Xamarin.Forms, which follows the device's night mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);

        public Ticker CreateTicker() => new LoopTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>Sizes in dp, as the platform's text appearances give them.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var client = new HttpClient();
            var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>Opens the URI in whatever app views it, as a VIEW intent.</summary>
        public void OpenUriAction(Uri uri)
        {
            var intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(uri.AbsoluteUri));
            intent.SetFlags(global::Android.Content.ActivityFlags.ClearTop | global::Android.Content.ActivityFlags.NewTask);
#pragma warning disable CS0618
            (Forms.Context ?? global::Android.App.Application.Context).StartActivity(intent);
#pragma warning restore CS0618
        }

        /// <summary>Calls back on the main loop every interval while the callback returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick()
            {
                if (callback())
                {
                    MainLoop.PostDelayed(Tick, interval);
                }
            }
            MainLoop.PostDelayed(Tick, interval);
        }

        public void QuitApplication()
        {
            foreach (var activity in AndroidDevice.Activities)
            {
                activity.Finish();
            }
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            XFPA.Platform.GetNativeSize(view, widthConstraint, heightConstraint);
    }

    /// <summary>Animation frames on the main loop, every 16 ms while Forms wants them.</summary>
    internal sealed class LoopTicker : Ticker
    {
        private object frame;
        private TimeSpan started;

        protected override void EnableTimer()
        {
            started = MainLoop.Now;
            Schedule();
        }

        protected override void DisableTimer()
        {
            if (frame != null)
            {
                MainLoop.Cancel(frame);
                frame = null;
            }
        }

        private void Schedule()
        {
            frame = MainLoop.PostDelayed(() =>
            {
                frame = null;
                SendSignals((long)(MainLoop.Now - started).TotalMilliseconds);
                if (frame == null && SystemEnabled)
                {
                    Schedule();
                }
            }, TimeSpan.FromMilliseconds(16));
        }
    }

    /// <summary>The app's isolated storage: a folder in the device's storage.</summary>
    internal sealed class AppStorage : IIsolatedStorageFile
    {
        private static string Full(string path) => Path.Combine(AndroidDevice.DataDirectory, ".config", ".isolated-storage", path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
