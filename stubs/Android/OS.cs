// Stands in for Android.OS, Android.Util, Android.Net and Android.Provider of Mono.Android.
using System;
using System.Collections.Generic;
using Android.StandIn;

namespace Android.OS
{
    public static class Build
    {
        public static string Manufacturer => AndroidDevice.Manufacturer;
        public static string Model => AndroidDevice.Model;

        public static class VERSION
        {
            public static string Release => AndroidDevice.Release;
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)AndroidDevice.SdkInt;
        }
    }

    public enum BuildVersionCodes
    {
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        Tiramisu = 33,
    }

    /// <summary>A key/value bag as intents and saved states carry it.</summary>
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        internal Bundle(Bundle other)
        {
            foreach (var pair in other.Values)
            {
                Values[pair.Key] = pair.Value;
            }
        }

        public void PutDouble(string key, double value) => Values[key] = value;
        public void PutInt(string key, int value) => Values[key] = value;
        public void PutString(string key, string value) => Values[key] = value;

        internal IEnumerable<string> KeySet() => Values.Keys;
        public override string ToString() => "Bundle[" + string.Join(", ", Values) + "]";
    }

    public static class Environment
    {
        /// <summary>The shared storage of the device: a folder under its data folder.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var path = System.IO.Path.Combine(AndroidDevice.DataDirectory, "sdcard");
                // Reading this creates the folder; Android's getter only names it.
                System.IO.Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
    }

    /// <summary>File system statistics, taken from the drive that holds the path.</summary>
    public class StatFs : Java.Lang.Object
    {
        private readonly System.IO.DriveInfo drive;

        public StatFs(string path)
        {
            drive = new System.IO.DriveInfo(System.IO.Path.GetPathRoot(System.IO.Path.GetFullPath(path)));
            var best = "";
            foreach (var d in System.IO.DriveInfo.GetDrives())
            {
                var root = d.RootDirectory.FullName;
                if (System.IO.Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal) && root.Length > best.Length)
                {
                    best = root;
                    drive = d;
                }
            }
        }

        /// <summary>
        /// A fixed block size here; Android reports the file system's own block size.
        /// </summary>
        public long BlockSizeLong => 4096;
        public long AvailableBlocksLong => drive.AvailableFreeSpace / BlockSizeLong;
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    /// <summary>The size and density of the device's screen.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density;
        public int HeightPixels;
        public int WidthPixels;
    }

    public enum LogPriority
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
    }

    /// <summary>The device log: lines go to standard error, as logcat would show them.</summary>
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);

        /// <summary>Only Info and above are logged, as on a device with default log properties.</summary>
        public static bool IsLoggable(string tag, LogPriority level) => level >= LogPriority.Info;

        private static int Write(string level, string tag, string msg)
        {
            var line = level + "/" + tag + ": " + msg;
            AndroidDevice.LogLines.Add(line);
            return line.Length;
        }
    }
}

namespace Android.Net
{
    /// <summary>An immutable URI reference, kept as the text it was parsed from.</summary>
    public abstract class Uri : Java.Lang.Object
    {
        /// <summary>
        /// A null string gives a Uri with null text here; Android's Uri.parse throws on null.
        /// </summary>
        public static Uri Parse(string uriString) => new StringUri(uriString);

        internal abstract string Text { get; }
        public override string ToString() => Text;
        public override bool Equals(object obj) => obj is Uri other && other.Text == Text;
        public override int GetHashCode() => Text?.GetHashCode() ?? 0;
    }

    internal sealed class StringUri : Uri
    {
        private readonly string text;
        public StringUri(string text) { this.text = text; }
        internal override string Text => text;
    }
}

namespace Android.Provider
{
    public static class ContactsContract
    {
        public static class Contacts
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/contacts");
        }

        public static class CommonDataKinds
        {
            public static class Email
            {
                public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/data/emails");
            }

            public static class Phone
            {
                public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/data/phones");
            }
        }
    }

    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}
