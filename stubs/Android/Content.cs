// Stands in for Android.Content of Mono.Android: contexts, intents, receivers, preferences and the content resolver.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.StandIn;

namespace Android.Content
{
    /// <summary>
    /// The app's handle on the device. Every context of this one app shares the device's package, storage and services.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string AudioService = "audio";
        public const string CameraService = "camera";
        internal const string NotificationService = "notification";

        public Context ApplicationContext => Android.App.Application.Context;
        public ApplicationInfo ApplicationInfo => AndroidDevice.ApplicationInfo;
        public AssetManager Assets => AndroidDevice.Assets;
        public ContentResolver ContentResolver => AndroidDevice.ContentResolver;
        public PackageManager PackageManager => AndroidDevice.PackageManager;
        public string PackageName => AndroidDevice.PackageName;
        public Resources Resources => AndroidDevice.Resources;

        /// <summary>The theme resource last set on this context.</summary>
        internal int ThemeResId { get; private set; }

        public Permission CheckSelfPermission(string permission) =>
            AndroidDevice.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;

        /// <summary>The app's own folder on shared storage, made when first asked for.</summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            var path = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Android", "data", PackageName, "files");
            if (!string.IsNullOrEmpty(type))
            {
                path = System.IO.Path.Combine(path, type);
            }
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case AudioService:
                    return AndroidDevice.AudioManager;
                case CameraService:
                    return AndroidDevice.CameraManager;
                case NotificationService:
                    return AndroidDevice.NotificationManager;
                // Any other name gives null in this stub. Android returns a service for every name
                // it knows, such as the window or connectivity service.
                default:
                    return null;
            }
        }

        public void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags)
        {
            AndroidDevice.UriGrants.Add(new UriGrant(toPackage, uri?.ToString(), modeFlags));
        }

        /// <summary>
        /// In this stub the theme id is only recorded; Android also applies that theme to the
        /// context's resources and views.
        /// </summary>
        public void SetTheme(int resid)
        {
            ThemeResId = resid;
        }

        public void StartActivity(Intent intent)
        {
            AndroidDevice.StartActivity(this, intent, null);
        }

        public ComponentName StartService(Intent intent) => AndroidDevice.StartService(intent);
    }

    public class ContextWrapper : Context
    {
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        GrantPrefixUriPermission = 128,
        NewDocument = 524288,
        SingleTop = 536870912,
        ClearTask = 32768,
        ClearTop = 67108864,
        NewTask = 268435456,
        NoHistory = 1073741824,
    }

    /// <summary>An operation to perform: action, data, type, target component, flags and extras.</summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        internal const string ActionChooser = "android.intent.action.CHOOSER";
        internal const string ActionMain = "android.intent.action.MAIN";
        internal const string CategoryLauncher = "android.intent.category.LAUNCHER";
        internal const string ExtraIntent = "android.intent.extra.INTENT";
        internal const string ExtraTitle = "android.intent.extra.TITLE";

        internal string Action;
        internal Android.Net.Uri DataUri;
        internal string Type;
        internal ActivityFlags Flags;
        internal ComponentName Component;
        internal readonly HashSet<string> Categories = new HashSet<string>();
        internal Bundle ExtrasBundle;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            DataUri = uri;
        }

        public Intent(Context packageContext, System.Type type)
        {
            Component = new ComponentName(AndroidDevice.PackageName, type.FullName) { ClassType = type };
        }

        internal Intent(Intent other)
        {
            Action = other.Action;
            DataUri = other.DataUri;
            Type = other.Type;
            Flags = other.Flags;
            Component = other.Component;
            Categories.UnionWith(other.Categories);
            ExtrasBundle = other.ExtrasBundle == null ? null : new Bundle(other.ExtrasBundle);
        }

        public Android.Net.Uri Data => DataUri;

        /// <summary>A copy of the extras, or null when there are none.</summary>
        public Bundle Extras => ExtrasBundle == null ? null : new Bundle(ExtrasBundle);

        /// <summary>
        /// Only the target and the title are stored in this stub. Android's chooser also takes over
        /// the target's URI grant flags and its clip data.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Put(ExtraIntent, target);
            chooser.Put(ExtraTitle, title);
            return chooser;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetComponent(ComponentName component)
        {
            Component = component;
            return this;
        }

        /// <summary>Sets the data and clears the type, as the platform does.</summary>
        public Intent SetData(Android.Net.Uri data)
        {
            DataUri = data;
            Type = null;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            DataUri = data;
            Type = type;
            return this;
        }

        /// <summary>Sets the type and clears the data, as the platform does.</summary>
        public Intent SetType(string type)
        {
            Type = type;
            DataUri = null;
            return this;
        }

        /// <summary>The value stored under name when it is a double; otherwise the default.</summary>
        public double GetDoubleExtra(string name, double defaultValue) =>
            ExtrasBundle != null && ExtrasBundle.Values.TryGetValue(name, out var v) && v is double d ? d : defaultValue;

        /// <summary>The value stored under name when it is an int; otherwise the default.</summary>
        public int GetIntExtra(string name, int defaultValue) =>
            ExtrasBundle != null && ExtrasBundle.Values.TryGetValue(name, out var v) && v is int i ? i : defaultValue;

        /// <summary>The value stored under name when it is a string; otherwise null.</summary>
        public string GetStringExtra(string name) =>
            ExtrasBundle != null && ExtrasBundle.Values.TryGetValue(name, out var v) ? v as string : null;

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public Intent PutExtras(Bundle extras)
        {
            foreach (var pair in extras.Values)
            {
                Put(pair.Key, pair.Value);
            }
            return this;
        }

        public void RemoveExtra(string name)
        {
            if (ExtrasBundle == null)
            {
                return;
            }
            ExtrasBundle.Values.Remove(name);
            if (ExtrasBundle.Values.Count == 0)
            {
                ExtrasBundle = null;
            }
        }

        internal Intent Put(string name, object value)
        {
            ExtrasBundle ??= new Bundle();
            ExtrasBundle.Values[name] = value;
            return this;
        }

        public override string ToString() => Intents.Describe(this);
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        internal string PackageName { get; }
        internal string ClassName { get; }

        /// <summary>The app's own class, when the component is one of the app's.</summary>
        internal System.Type ClassType { get; set; }

        /// <summary>
        /// The package/class form given here is what Android's FlattenToString returns; Android's
        /// ToString wraps it as ComponentInfo{package/class}.
        /// </summary>
        public override string ToString() => PackageName + "/" + ClassName;
    }

    public class ClipData : Java.Lang.Object
    {
        private ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        internal string Label { get; }
        internal string Text { get; }

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);
    }

    /// <summary>Runs when a broadcast it is registered for arrives.</summary>
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public BroadcastReceiverAttribute()
        {
        }

        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
    }

    /// <summary>Gives access to the device's content providers; here the contacts.</summary>
    public abstract class ContentResolver : Java.Lang.Object
    {
        /// <summary>
        /// The sort order is dropped in this stub, so rows come back in whatever order the device
        /// keeps them; Android passes the sort order to the provider, which orders the rows it
        /// returns.
        /// </summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            AndroidDevice.QueryContent(uri?.ToString(), projection, selection, selectionArgs);
    }

    internal sealed class DeviceContentResolver : ContentResolver
    {
    }

    /// <summary>What a device throws when no app takes an intent; here another app takes every intent the app's own activities do not.</summary>
    public class ActivityNotFoundException : Exception
    {
    }
}
