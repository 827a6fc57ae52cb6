// Stands in for Android.App of Mono.Android: activities, services, dialogs, notifications and pending intents.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    /// <summary>The process-wide application object; its Context is the one app context.</summary>
    public class Application : ContextWrapper
    {
        public static Context Context => AndroidDevice.Application;
    }

    /// <summary>
    /// One screen of the app. The device creates it from an intent and runs its life cycle on the main loop.
    /// </summary>
    public class Activity : ContextThemeWrapper
    {
        private readonly Window window = new PhoneWindow();

        public Android.App.Application Application => (Android.App.Application)Android.App.Application.Context;
        public Intent Intent { get; set; }
        public Window Window => window;

        /// <summary>True once Finish was called.</summary>
        internal bool IsFinishing { get; set; }
        internal bool IsDestroyed { get; set; }
        internal bool IsResumed { get; set; }

        public void Finish()
        {
            AndroidDevice.FinishActivity(this);
        }

        /// <summary>Asks the user; the answer comes back through OnRequestPermissionsResult on the main loop.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            AndroidDevice.RequestPermissions(this, permissions, requestCode);
        }

        /// <summary>Runs now on the main thread, otherwise posts to it.</summary>
        public void RunOnUiThread(Action action)
        {
            if (MainLoop.IsMainThread)
            {
                action();
            }
            else
            {
                MainLoop.Post(action);
            }
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            AndroidDevice.StartActivity(this, intent, requestCode);
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        internal virtual void PerformStart()
        {
        }

        internal virtual void PerformResume()
        {
            IsResumed = true;
        }

        internal virtual void PerformPause()
        {
            IsResumed = false;
        }

        internal virtual void PerformStop()
        {
        }

        internal virtual void PerformDestroy()
        {
            IsDestroyed = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ActivityAttribute()
        {
        }

        public ConfigChanges ConfigurationChanges { get; set; }
        public bool Exported { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataHost { get; set; }
        public string DataScheme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public ServiceAttribute()
        {
        }

        public bool Exported { get; set; }
    }

    /// <summary>A dialog window; once shown it stays on the device's screen until a button or back dismisses it.</summary>
    public class Dialog : Java.Lang.Object
    {
        public void Show()
        {
            AndroidDevice.ShowDialog(this);
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs(int which)
        {
            Which = which;
        }

        internal int Which { get; }
    }

    /// <summary>A dialog with a title, message or list, an optional view, and up to three buttons.</summary>
    public class AlertDialog : Dialog
    {
        internal const int ButtonPositive = -1;
        internal const int ButtonNegative = -2;
        internal const int ButtonNeutral = -3;

        internal string Title;
        internal string Message;
        internal View View;
        internal bool Cancelable = true;
        internal string[] Items;
        internal EventHandler<DialogClickEventArgs> ItemsHandler;
        internal readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons =
            new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog = new AlertDialog();

            /// <summary>
            /// The context is ignored in this stub; Android uses it to pick the dialog's theme and
            /// to inflate its layout.
            /// </summary>
            public Builder(Context context)
            {
            }

            /// <summary>
            /// Every call hands back the same dialog object in this stub, so later setter calls on
            /// the builder still change a dialog already created or shown; Android's create builds
            /// a new dialog each time.
            /// </summary>
            public AlertDialog Create() => dialog;

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }

            public Builder SetCancelable(bool cancelable)
            {
                dialog.Cancelable = cancelable;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetTitle(Java.Lang.ICharSequence title)
            {
                dialog.Title = title?.ToString();
                return this;
            }

            public Builder SetView(View view)
            {
                dialog.View = view;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons[ButtonPositive] = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons[ButtonNegative] = (text, handler);
                return this;
            }

            internal Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons[ButtonNeutral] = (text, handler);
                return this;
            }

            internal Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Items = items;
                dialog.ItemsHandler = handler;
                return this;
            }

            internal Builder SetOnCancel(Action onCancel)
            {
                dialog.OnCancel = onCancel;
                return this;
            }
        }

        internal Action OnCancel;
    }

    /// <summary>A background component; the device creates one instance a class and starts it with intents.</summary>
    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        /// <summary>Stops the service, as stopSelf does.</summary>
        internal void StopSelf()
        {
            AndroidDevice.StopService(this);
        }
    }

    /// <summary>Handles each start intent in turn on a worker thread, then stops itself.</summary>
    public abstract class IntentService : Service
    {
        private readonly object gate = new object();
        private Task worker = Task.CompletedTask;
        private int pending;

        protected IntentService(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        protected abstract void OnHandleIntent(Intent intent);

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            lock (gate)
            {
                pending++;
                worker = worker.ContinueWith(_ =>
                {
                    try
                    {
                        // An exception thrown here ends only this task in this stub; the next
                        // queued intent still runs and the count still drops. On Android an
                        // uncaught exception on the worker thread ends the app's process.
                        OnHandleIntent(intent);
                    }
                    finally
                    {
                        lock (gate)
                        {
                            if (--pending == 0)
                            {
                                MainLoop.Post(StopSelf);
                            }
                        }
                    }
                }, TaskScheduler.Default);
            }
            return StartCommandResult.NotSticky;
        }
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    public enum StartCommandResult
    {
        Sticky = 1,
        NotSticky = 2,
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    /// <summary>A notification as built: what the shade shows and the intent a tap sends.</summary>
    public class Notification : Java.Lang.Object
    {
        internal string ChannelId;
        internal string Title;
        internal string Text;
        internal string BigText;
        internal int SmallIcon;
        internal Android.Graphics.Bitmap LargeIcon;
        internal string Sound;
        internal int Priority;
        internal bool AutoCancel;
        internal PendingIntent ContentIntent;
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        internal string Id { get; }
        internal string Name { get; set; }
        internal NotificationImportance Importance { get; }
        internal string Sound { get; private set; }
        public string Description { get; set; }

        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes)
        {
            // The audio attributes are dropped in this stub, and only the sound's text form is
            // kept; Android stores both with the channel.
            Sound = sound?.ToString();
        }
    }

    /// <summary>The device's notification shade and channels.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal NotificationManager()
        {
        }

        public static NotificationManager FromContext(Context context) => AndroidDevice.NotificationManager;

        /// <summary>Adds the channel; an existing one keeps its importance and sound and only takes the new name and description.</summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (AndroidDevice.Channels)
            {
                var existing = AndroidDevice.Channels.FirstOrDefault(c => c.Id == channel.Id);
                if (existing != null)
                {
                    existing.Name = channel.Name;
                    existing.Description = channel.Description;
                    return;
                }
                AndroidDevice.Channels.Add(channel);
            }
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (AndroidDevice.Channels)
            {
                return AndroidDevice.Channels.FirstOrDefault(c => c.Id == channelId);
            }
        }

        public void Notify(int id, Notification notification)
        {
            AndroidDevice.PostNotification(id, notification);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 1073741824,
        NoCreate = 536870912,
        CancelCurrent = 268435456,
        UpdateCurrent = 134217728,
        Immutable = 67108864,
        Mutable = 33554432,
    }

    /// <summary>An intent that the device, or another app on its behalf, sends later.</summary>
    public class PendingIntent : Java.Lang.Object
    {
        internal enum Kind
        {
            Activity,
            Activities,
            Broadcast,
        }

        internal PendingIntent(Kind kind, int requestCode, IList<Intent> intents)
        {
            Target = kind;
            RequestCode = requestCode;
            Intents = intents.Select(i => new Intent(i)).ToList();
        }

        internal Kind Target { get; }
        internal int RequestCode { get; }
        internal IReadOnlyList<Intent> Intents { get; }

        /// <summary>The intent it sends (the last one, for a stack of activities).</summary>
        internal Intent Intent => Intents[Intents.Count - 1];

        /// <summary>
        /// The context and flags are ignored in this stub. Every call makes a new pending intent
        /// holding a copy of the intent. Android instead returns the existing pending intent that
        /// matches the request code and intent, applies UpdateCurrent or CancelCurrent to it, and
        /// gives null under NoCreate when none exists.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(Kind.Broadcast, requestCode, new[] { intent });

        /// <summary>Sends it, with the extras of fillIn added to a copy of its intent.</summary>
        internal void Send(Intent fillIn = null)
        {
            switch (Target)
            {
                case Kind.Broadcast:
                    var intent = new Intent(Intent);
                    // In this stub only the extras of fillIn are merged, and only for broadcasts;
                    // the two activity kinds ignore fillIn. Android's fill-in can also supply an
                    // action, data, type or categories that the stored intent leaves empty.
                    if (fillIn?.ExtrasBundle != null)
                    {
                        intent.PutExtras(fillIn.ExtrasBundle);
                    }
                    AndroidDevice.SendBroadcast(intent);
                    break;
                case Kind.Activity:
                    AndroidDevice.StartActivity(Android.App.Application.Context, new Intent(Intent).AddFlags(ActivityFlags.NewTask), null);
                    break;
                case Kind.Activities:
                    var intents = Intents.Select(i => new Intent(i)).ToList();
                    intents[0].AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                    foreach (var i in intents)
                    {
                        AndroidDevice.StartActivity(Android.App.Application.Context, i, null);
                    }
                    break;
            }
        }
    }
}
