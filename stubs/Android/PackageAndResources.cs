// Stands in for Android.Content.PM, Android.Content.Res and Android.Database of Mono.Android: the installed package,
// the other apps that answer intents, the app's resources and assets, and cursors over content.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.StandIn;
using Android.Util;

namespace Android.Content.PM
{
    public class PackageItemInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public Java.Lang.ICharSequence NonLocalizedLabel { get; set; }
        public string PackageName { get; set; }
    }

    public class ActivityInfo : PackageItemInfo
    {
    }

    public class ApplicationInfo : PackageItemInfo
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        [Obsolete("deprecated")]
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 65536,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    /// <summary>Answers about the installed packages: this app, and the other apps the device has.</summary>
    public abstract class PackageManager : Java.Lang.Object
    {
        /// <summary>This app's package info; another name throws, as an unknown package does.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Only this app's name is known, so an app listed among the installed apps still
            // throws here; Android answers for any installed package the app can see.
            if (packageName != AndroidDevice.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
#pragma warning disable CS0618
            return new PackageInfo { PackageName = AndroidDevice.PackageName, VersionName = AndroidDevice.VersionName, VersionCode = AndroidDevice.VersionCode };
#pragma warning restore CS0618
        }

        /// <summary>The other apps' activities whose filters take the intent's action and type.</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            AndroidDevice.InstalledApps
                .Where(a => a.Handles(intent))
                .Select(a => new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = a.PackageName, Name = a.ActivityName } })
                .ToList();

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    internal sealed class DevicePackageManager : PackageManager
    {
    }
}

namespace Android.Content.Res
{
    public class AssetFileDescriptor : Java.Lang.Object
    {
        internal AssetFileDescriptor(string path)
        {
            FileDescriptor = new Java.IO.FileDescriptor(path);
            Length = new System.IO.FileInfo(path).Length;
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }
        public long Length { get; }
        /// <summary>
        /// Always 0 here, as the descriptor is the asset's own file; on Android it is the asset's
        /// offset within the APK.
        /// </summary>
        public long StartOffset => 0;
    }

    /// <summary>The files packed in the app's Assets folder.</summary>
    public class AssetManager : Java.Lang.Object
    {
        internal AssetManager()
        {
        }

        internal static string PathOf(string fileName) => System.IO.Path.Combine(AndroidDevice.AssetsDirectory, fileName);

        public AssetFileDescriptor OpenFd(string fileName)
        {
            var path = PathOf(fileName);
            if (!System.IO.File.Exists(path))
            {
                throw new System.IO.FileNotFoundException(fileName);
            }
            return new AssetFileDescriptor(path);
        }

        /// <summary>The names in an Assets folder; none when there is no such folder.</summary>
        public string[] List(string path)
        {
            var folder = PathOf(path);
            return System.IO.Directory.Exists(folder) ? System.IO.Directory.GetFileSystemEntries(folder).Select(System.IO.Path.GetFileName).ToArray() : new string[0];
        }
    }

    /// <summary>The app's resources: ids read from its Resource class, files from its Resources folder.</summary>
    public class Resources : Java.Lang.Object
    {
        private static readonly Resources SystemResources = new Resources(true);
        private readonly bool framework;

        internal Resources(bool framework)
        {
            this.framework = framework;
        }

        public static Resources System => SystemResources;

        /// <summary>
        /// A new object on each read here, so changes made to it are not seen later; Android hands
        /// out its own metrics object.
        /// </summary>
        public DisplayMetrics DisplayMetrics => new DisplayMetrics
        {
            Density = AndroidDevice.Density,
            WidthPixels = AndroidDevice.WidthPixels,
            HeightPixels = AndroidDevice.HeightPixels,
        };

        /// <summary>
        /// The id of "[package:]type/entry" (or entry with defType and defPackage); 0 when there is none.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var package = defPackage;
            var type = defType;
            var entry = name;
            var colon = entry.IndexOf(':');
            if (colon >= 0)
            {
                package = entry.Substring(0, colon);
                entry = entry.Substring(colon + 1);
            }
            var slash = entry.IndexOf('/');
            if (slash >= 0)
            {
                type = entry.Substring(0, slash);
                entry = entry.Substring(slash + 1);
            }
            if (package == "android" || framework)
            {
                return FrameworkIds.Get(type, entry);
            }
            return ResourceTable.GetId(type, entry);
        }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }

        public virtual void OnInvalidated()
        {
        }
    }

    public interface ICursor : IDisposable
    {
        void Close();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        bool MoveToNext();
    }

    /// <summary>A cursor over rows held in memory.</summary>
    internal sealed class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] columns;
        private readonly List<object[]> rows;
        private int position = -1;

        public MatrixCursor(string[] columns, List<object[]> rows)
        {
            this.columns = columns;
            this.rows = rows;
        }

        public void Close()
        {
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);

        public string GetString(int columnIndex) => rows[position][columnIndex]?.ToString();

        public bool MoveToNext()
        {
            if (position < rows.Count)
            {
                position++;
            }
            return position < rows.Count;
        }
    }
}
