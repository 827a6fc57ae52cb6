// Stands in for the phone itself and the Android system services: its configuration, storage, permissions, the
// activity stack and task, started services, broadcasts, the notification shade, geofences, media, torch, push
// messages and what the app hands to other apps. The host (the phone program) drives it through these members.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Location;
using Android.Media;

namespace Android.StandIn
{
    public static partial class AndroidDevice
    {
        private static readonly object Gate = new object();
        private static Android.App.Application application;
        private static string dataDirectory;
        private static string appDirectory;
        private static string assetsDirectory;
        private static string resourcesDirectory;
        private static bool manifestRead;
        private static string packageName;
        private static string versionName;
        private static int versionCode;
        private static string label;

        // ---- configuration -------------------------------------------------------------------------------------

        /// <summary>The device's storage: shared_prefs, sdcard and the push token live here. HOME, else the Personal folder.</summary>
        public static string DataDirectory
        {
            get => dataDirectory ??= Environment.GetEnvironmentVariable("HOME") is string home && home.Length > 0
                ? home
                : Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            set => dataDirectory = value;
        }

        /// <summary>Where the installed app's files are (AndroidManifest.xml, Assets, Resources); the program's folder by default.</summary>
        public static string AppDirectory
        {
            get => appDirectory ??= AppContext.BaseDirectory;
            set => appDirectory = value;
        }

        public static string AssetsDirectory
        {
            get => assetsDirectory ?? Path.Combine(AppDirectory, "Assets");
            set => assetsDirectory = value;
        }

        public static string ResourcesDirectory
        {
            get => resourcesDirectory ?? Path.Combine(AppDirectory, "Resources");
            set => resourcesDirectory = value;
        }

        /// <summary>The manifest read for package name, version and label: AppDirectory/AndroidManifest.xml or AppDirectory/Properties/AndroidManifest.xml.</summary>
        public static string ManifestPath
        {
            get
            {
                var direct = Path.Combine(AppDirectory, "AndroidManifest.xml");
                return File.Exists(direct) ? direct : Path.Combine(AppDirectory, "Properties", "AndroidManifest.xml");
            }
        }

        public static string PackageName
        {
            get
            {
                ReadManifest();
                return packageName;
            }
            set => packageName = value;
        }

        public static string VersionName
        {
            get
            {
                ReadManifest();
                return versionName;
            }
            set => versionName = value;
        }

        public static int VersionCode
        {
            get
            {
                ReadManifest();
                return versionCode;
            }
            set => versionCode = value;
        }

        /// <summary>The application's label, from the manifest's application element.</summary>
        public static string ApplicationLabel
        {
            get
            {
                ReadManifest();
                return label;
            }
            set => label = value;
        }

        public static string Manufacturer { get; set; } = "Google";
        public static string Model { get; set; } = "Pixel 7";
        public static string Release { get; set; } = "13";
        public static int SdkInt { get; set; } = 33;
        public static int WidthPixels { get; set; } = 1080;
        public static int HeightPixels { get; set; } = 2400;
        public static float Density { get; set; } = 2.625f;

        /// <summary>The device's language setting, as language_COUNTRY.</summary>
        public static string Locale { get; set; } = "ja_JP";

        public static bool PlayServicesAvailable { get; set; } = true;
        public static List<string> CameraIds { get; } = new List<string> { "0", "1" };

        /// <summary>The system WebView's user agent.</summary>
        public static string WebViewUserAgent =>
            "Mozilla/5.0 (Linux; Android " + Release + "; " + Model + " Build/TQ3A.230901.001; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/120.0.6099.230 Mobile Safari/537.36";

        /// <summary>What the user answers to a permission request: true grants it. Grants everything by default.</summary>
        public static Func<string, bool> PermissionAnswer { get; set; } = permission => true;

        /// <summary>The runtime permissions granted so far.</summary>
        public static HashSet<string> GrantedPermissions { get; } = new HashSet<string>();

        /// <summary>The people in the device's contacts app.</summary>
        public static List<Contact> Contacts { get; } = new List<Contact>();

        /// <summary>The other apps installed, each answering some intents.</summary>
        public static List<InstalledApp> InstalledApps { get; } = new List<InstalledApp>();

        /// <summary>
        /// Runs once, on the first read of PackageName, VersionName, VersionCode or
        /// ApplicationLabel. Values set before that are kept. Whatever the manifest lacks falls
        /// back to the lowercased name of the launcher's assembly or "app", then "1.0", 1 and the
        /// launcher activity's label. On Android, all of these come from the installed package.
        /// </summary>
        private static void ReadManifest()
        {
            if (manifestRead)
            {
                return;
            }
            manifestRead = true;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            if (File.Exists(ManifestPath))
            {
                var root = XDocument.Load(ManifestPath).Root;
                packageName ??= (string)root.Attribute("package");
                versionName ??= (string)root.Attribute(android + "versionName");
                if (versionCode == 0)
                {
                    int.TryParse((string)root.Attribute(android + "versionCode"), out versionCode);
                }
                label ??= (string)root.Element("application")?.Attribute(android + "label");
            }
            packageName ??= (AppAssembly ?? LauncherActivity?.Assembly)?.GetName().Name.ToLowerInvariant() ?? "app";
            versionName ??= "1.0";
            if (versionCode == 0)
            {
                versionCode = 1;
            }
            label ??= LauncherActivity?.GetCustomAttribute<ActivityAttribute>()?.Label ?? packageName;
        }

        // ---- the app's process ---------------------------------------------------------------------------------

        /// <summary>The assembly of the app's launcher activity: given to Launch, or found among the loaded assemblies.</summary>
        public static Assembly AppAssembly { get; set; }

        internal static Type LauncherActivity =>
            AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        /// <summary>The app's classes: those of AppAssembly, else of every loaded assembly that is not the platform's.</summary>
        internal static IEnumerable<Type> AppTypes()
        {
            IEnumerable<Assembly> assemblies = AppAssembly != null
                ? new[] { AppAssembly }
                : AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(AndroidDevice).Assembly && !a.IsDynamic);
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                {
                    if (!type.IsAbstract && (typeof(Activity).IsAssignableFrom(type) || typeof(Service).IsAssignableFrom(type) || typeof(BroadcastReceiver).IsAssignableFrom(type)))
                    {
                        yield return type;
                    }
                }
            }
        }

        /// <summary>The application object: the app context.</summary>
        internal static Android.App.Application Application
        {
            get
            {
                lock (Gate)
                {
                    return application ??= new Android.App.Application();
                }
            }
        }

        internal static ApplicationInfo ApplicationInfo => new ApplicationInfo
        {
            Name = PackageName,
            PackageName = PackageName,
            NonLocalizedLabel = new Java.Lang.CharSequence(ApplicationLabel),
        };

        internal static readonly Android.Content.Res.AssetManager Assets = new Android.Content.Res.AssetManager();
        internal static readonly Android.Content.Res.Resources Resources = new Android.Content.Res.Resources(false);
        internal static readonly ContentResolver ContentResolver = new DeviceContentResolver();
        internal static readonly PackageManager PackageManager = new DevicePackageManager();
        internal static readonly AudioManager AudioManager = new AudioManager();
        internal static readonly Android.Hardware.Camera2.CameraManager CameraManager = new Android.Hardware.Camera2.DeviceCameraManager();
        internal static readonly NotificationManager NotificationManager = new NotificationManager();
        internal static readonly List<UriGrant> UriGrants = new List<UriGrant>();
        internal static Java.Lang.Object CurrentDragState;

        /// <summary>The device log (Android.Util.Log lines).</summary>
        public static List<string> LogLines { get; } = new List<string>();

        // ---- toasts ----------------------------------------------------------------------------------------------

        /// <summary>Every toast shown, oldest first.</summary>
        public static List<string> Toasts { get; } = new List<string>();

        internal static void ShowToast(string text)
        {
            lock (Toasts)
            {
                Toasts.Add(text);
            }
        }

        // ---- permissions ---------------------------------------------------------------------------------------

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var asked = permissions.ToArray();
            // Unlike Android, no dialog is shown: PermissionAnswer decides each permission not yet
            // granted, and a denied one is asked again on every request. The result reaches
            // OnRequestPermissionsResult only when the host runs the main loop, and never if the
            // activity is destroyed by then.
            MainLoop.Post(() =>
            {
                var results = asked.Select(p =>
                {
                    if (!GrantedPermissions.Contains(p) && PermissionAnswer(p))
                    {
                        GrantedPermissions.Add(p);
                    }
                    return GrantedPermissions.Contains(p) ? Permission.Granted : Permission.Denied;
                }).ToArray();
                if (!activity.IsDestroyed)
                {
                    activity.OnRequestPermissionsResult(requestCode, asked, results);
                }
            });
        }

        // ---- contacts ------------------------------------------------------------------------------------------

        /// <summary>Rows of the contacts provider: a contact by URI, or the phones and emails of a contact_id.</summary>
        internal static Android.Database.ICursor QueryContent(string uri, string[] projection, string selection, string[] selectionArgs)
        {
            var contactsPrefix = Android.Provider.ContactsContract.Contacts.ContentUri + "/";
            // The cursor always has these four columns whatever projection is passed, unlike a
            // real content provider, which returns the projected columns. A URI matched by none of
            // the branches below gives an empty cursor.
            var columns = new[] { "_id", "contact_id", "display_name", "data1" };
            var rows = new List<object[]>();
            lock (Contacts)
            {
                if (uri.StartsWith(contactsPrefix, StringComparison.Ordinal))
                {
                    var id = uri.Substring(contactsPrefix.Length);
                    rows.AddRange(Contacts.Where(c => c.Id.ToString() == id).Select(c => new object[] { c.Id, c.Id, c.DisplayName, null }));
                }
                else if (uri == Android.Provider.ContactsContract.Contacts.ContentUri.ToString())
                {
                    rows.AddRange(Contacts.Select(c => new object[] { c.Id, c.Id, c.DisplayName, null }));
                }
                else if (uri == Android.Provider.ContactsContract.CommonDataKinds.Phone.ContentUri.ToString())
                {
                    rows.AddRange(Contacts.SelectMany(c => c.Phones.Select(p => new object[] { null, c.Id, c.DisplayName, p })));
                }
                else if (uri == Android.Provider.ContactsContract.CommonDataKinds.Email.ContentUri.ToString())
                {
                    rows.AddRange(Contacts.SelectMany(c => c.Emails.Select(e => new object[] { null, c.Id, c.DisplayName, e })));
                }
            }
            // Only conditions of the form column = 'value' or column = ?, joined by AND, are
            // understood, and values are compared as strings, whereas Android takes any SQLite
            // WHERE clause. Each ? takes the next selectionArgs entry in order.
            if (!string.IsNullOrEmpty(selection))
            {
                var conditions = selection.Split(new[] { " AND ", " and " }, StringSplitOptions.None);
                var argIndex = 0;
                foreach (var condition in conditions)
                {
                    var parts = condition.Split('=');
                    var column = Array.IndexOf(columns, parts[0].Trim());
                    var value = parts[1].Trim() == "?" ? selectionArgs[argIndex++] : parts[1].Trim().Trim('\'');
                    rows = rows.Where(r => r[column]?.ToString() == value).ToList();
                }
            }
            return new Android.Database.MatrixCursor(columns, rows);
        }
    }

    /// <summary>A person in the contacts app.</summary>
    public sealed class Contact
    {
        public Contact(long id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }

        public long Id { get; }
        public string DisplayName { get; }
        public List<string> Phones { get; } = new List<string>();
        public List<string> Emails { get; } = new List<string>();
    }

    /// <summary>Another app on the device with an activity that takes some actions and types.</summary>
    public sealed class InstalledApp
    {
        public InstalledApp(string packageName, string activityName, string action, string mimeType)
        {
            PackageName = packageName;
            ActivityName = activityName;
            Action = action;
            MimeType = mimeType;
        }

        public string PackageName { get; }
        public string ActivityName { get; }
        public string Action { get; }
        public string MimeType { get; }

        internal bool Handles(Intent intent) =>
            intent.Action == Action && (MimeType == null || MimeType == "*/*" || MimeType == intent.Type || intent.Type == null);
    }

    internal sealed class UriGrant
    {
        public UriGrant(string toPackage, string uri, ActivityFlags flags)
        {
            ToPackage = toPackage;
            Uri = uri;
            Flags = flags;
        }

        public string ToPackage { get; }
        public string Uri { get; }
        public ActivityFlags Flags { get; }
    }
}
