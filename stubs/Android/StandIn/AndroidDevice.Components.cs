// Stands in for Android's activity manager: it resolves intents to the app's activities, services and receivers,
// runs their life cycles on the main loop, keeps the activity stack, and records what goes to other apps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android.StandIn
{
    public static partial class AndroidDevice
    {
        private static readonly List<Activity> ActivityStack = new List<Activity>();
        private static readonly Dictionary<Activity, (Activity Caller, int RequestCode)> ResultTargets = new Dictionary<Activity, (Activity, int)>();
        private static readonly Dictionary<Type, Service> RunningServices = new Dictionary<Type, Service>();
        private static readonly List<Handoff> HandoffList = new List<Handoff>();
        private static int startId;

        /// <summary>The activities of the app's task, bottom first, not counting finished ones.</summary>
        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (ActivityStack)
                {
                    return ActivityStack.Where(a => !a.IsFinishing).ToList();
                }
            }
        }

        /// <summary>The activity on top of the task, or null when the app shows none.</summary>
        public static Activity CurrentActivity
        {
            get
            {
                lock (ActivityStack)
                {
                    return ActivityStack.LastOrDefault(a => !a.IsFinishing);
                }
            }
        }

        /// <summary>Everything the app handed to other apps (browser, dialer, mail, share, settings, viewer), oldest first.</summary>
        public static IReadOnlyList<Handoff> Handoffs
        {
            get
            {
                lock (HandoffList)
                {
                    return HandoffList.ToList();
                }
            }
        }

        public static Handoff LastHandoff
        {
            get
            {
                lock (HandoffList)
                {
                    return HandoffList.LastOrDefault();
                }
            }
        }

        /// <summary>Starts the app as the launcher does: its MainLauncher activity with a MAIN/LAUNCHER intent.</summary>
        public static void Launch(Assembly appAssembly = null)
        {
            if (appAssembly != null)
            {
                AppAssembly = appAssembly;
            }
            var launcher = LauncherActivity ?? throw new InvalidOperationException("The app has no activity with MainLauncher = true.");
            var intent = new Intent(Application, launcher).SetAction(Intent.ActionMain).AddFlags(ActivityFlags.NewTask);
            intent.Categories.Add(Intent.CategoryLauncher);
            StartActivity(Application, intent, null);
        }

        /// <summary>Opens a URI as another app would (a link tapped elsewhere): a VIEW intent to whoever takes it.</summary>
        public static void OpenUri(string uri)
        {
            StartActivity(Application, new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri)).AddFlags(ActivityFlags.NewTask), null);
        }

        /// <summary>The back key: the top activity's OnBackPressed, on the main loop.</summary>
        public static void PressBack()
        {
            var top = CurrentActivity;
            if (top != null)
            {
                MainLoop.Post(top.OnBackPressed);
            }
        }

        internal static void StartActivity(Context from, Intent intent, int? requestCode)
        {
            var copy = new Intent(intent);
            var type = ResolveActivity(copy);
            if (type == null)
            {
                // An intent none of the app's activities takes is only recorded here, and the
                // calling activity stays resumed; Android would start the other app's activity,
                // pausing the caller, or throw ActivityNotFoundException when nothing resolves it.
                var handoff = new Handoff(copy, requestCode.HasValue ? from as Activity : null, requestCode ?? 0);
                lock (HandoffList)
                {
                    HandoffList.Add(handoff);
                }
                return;
            }
            MainLoop.Post(() => LaunchActivity(type, copy, requestCode.HasValue ? from as Activity : null, requestCode ?? 0));
        }

        /// <summary>The app's activity class the intent names or whose intent filter takes it; null for other apps.</summary>
        private static Type ResolveActivity(Intent intent)
        {
            if (intent.Component != null)
            {
                var type = intent.Component.ClassType ?? AppTypes().FirstOrDefault(t => t.FullName == intent.Component.ClassName && intent.Component.PackageName == PackageName);
                return type != null && typeof(Activity).IsAssignableFrom(type) ? type : null;
            }
            var data = intent.DataUri?.ToString();
            System.Uri uri = null;
            if (data != null)
            {
                System.Uri.TryCreate(data, UriKind.Absolute, out uri);
            }
            // Only the filter's actions, scheme and host are checked here; categories (Android
            // needs DEFAULT for an implicit start), MIME types and paths are ignored, unlike
            // Android's intent resolution.
            return AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
                f.Actions.Contains(intent.Action)
                && (f.DataScheme == null || (uri != null && string.Equals(uri.Scheme, f.DataScheme, StringComparison.OrdinalIgnoreCase)))
                && (f.DataHost == null || (uri != null && string.Equals(uri.Host, f.DataHost, StringComparison.OrdinalIgnoreCase)))));
        }

        /// <summary>
        /// Only SingleTop is acted on below; SingleTask and SingleInstance start a new instance
        /// like Multiple here, whereas Android brings an existing instance to the front.
        /// </summary>
        private static LaunchMode LaunchModeOf(Type type) => type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;

        /// <summary>Runs on the main loop: clears the task or the activities above, delivers to a single-top instance, or creates one.</summary>
        private static void LaunchActivity(Type type, Intent intent, Activity caller, int requestCode)
        {
            var singleTop = LaunchModeOf(type) == LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop);
            if (intent.Flags.HasFlag(ActivityFlags.NewTask) && intent.Flags.HasFlag(ActivityFlags.ClearTask))
            {
                foreach (var activity in Activities.Reverse())
                {
                    Destroy(activity);
                }
            }
            else if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
            {
                var existing = Activities.LastOrDefault(a => a.GetType() == type);
                if (existing != null)
                {
                    foreach (var above in Activities.SkipWhile(a => a != existing).Skip(1).Reverse())
                    {
                        Destroy(above);
                    }
                    if (singleTop)
                    {
                        Resume(existing);
                        existing.PerformNewIntent(intent);
                        return;
                    }
                    Destroy(existing);
                }
            }
            var top = CurrentActivity;
            if (top != null && top.GetType() == type && singleTop)
            {
                top.PerformNewIntent(intent);
                return;
            }
            var created = (Activity)Activator.CreateInstance(type);
            created.Intent = intent;
            lock (ActivityStack)
            {
                ActivityStack.Add(created);
                if (caller != null)
                {
                    ResultTargets[created] = (caller, requestCode);
                }
            }
            if (top != null && top.IsResumed)
            {
                top.PerformPause();
            }
            created.PerformCreate(null);
            if (created.IsFinishing)
            {
                return;
            }
            created.PerformStart();
            created.PerformResume();
            if (top != null)
            {
                top.PerformStop();
                if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                {
                    Destroy(top);
                }
            }
        }

        private static void Resume(Activity activity)
        {
            if (!activity.IsResumed)
            {
                activity.PerformStart();
                activity.PerformResume();
            }
        }

        internal static void FinishActivity(Activity activity)
        {
            if (activity.IsFinishing)
            {
                return;
            }
            activity.IsFinishing = true;
            MainLoop.Post(() => Destroy(activity));
        }

        /// <summary>Ends the activity; the one below it comes back, and a caller waiting for a result gets Canceled.</summary>
        private static void Destroy(Activity activity)
        {
            if (activity.IsDestroyed)
            {
                return;
            }
            activity.IsFinishing = true;
            bool wasTop;
            (Activity Caller, int RequestCode) target;
            bool hasTarget;
            lock (ActivityStack)
            {
                wasTop = ActivityStack.LastOrDefault() == activity;
                ActivityStack.Remove(activity);
                hasTarget = ResultTargets.TryGetValue(activity, out target);
                ResultTargets.Remove(activity);
            }
            if (activity.IsResumed)
            {
                activity.PerformPause();
            }
            var below = CurrentActivity;
            if (hasTarget && !target.Caller.IsDestroyed)
            {
                // The caller always gets Canceled with no data here, even if the finished activity
                // set a result; Android delivers the code and intent passed to SetResult.
                target.Caller.PerformActivityResult(target.RequestCode, Result.Canceled, null);
            }
            if (wasTop && below != null)
            {
                Resume(below);
            }
            activity.PerformStop();
            activity.PerformDestroy();
        }

        /// <summary>Answers the oldest request the app sent to another app for a result (such as the contact picker).</summary>
        public static void ReturnResult(Result resultCode, Intent data)
        {
            Handoff waiting;
            lock (HandoffList)
            {
                waiting = HandoffList.FirstOrDefault(h => h.Caller != null && !h.Answered);
                if (waiting == null)
                {
                    throw new InvalidOperationException("No activity waits for a result.");
                }
                waiting.Answered = true;
            }
            var copy = data == null ? null : new Intent(data);
            MainLoop.Post(() =>
            {
                if (!waiting.Caller.IsDestroyed)
                {
                    // The caller is resumed before its result arrives here; Android calls
                    // OnActivityResult just before OnResume.
                    Resume(waiting.Caller);
                    waiting.Caller.PerformActivityResult(waiting.RequestCode, resultCode, copy);
                }
            });
        }

        /// <summary>The user picks the contact in the contact picker the app opened.</summary>
        public static void PickContact(Contact contact)
        {
            ReturnResult(Result.Ok, new Intent().SetData(Android.Net.Uri.Parse(Android.Provider.ContactsContract.Contacts.ContentUri + "/" + contact.Id)));
        }

        // ---- services ----------------------------------------------------------------------------------------------

        internal static ComponentName StartService(Intent intent)
        {
            var type = intent.Component?.ClassType;
            // Only an intent whose component carries a class type starts a service here; other
            // explicit components give null instead of being looked up.
            if (type == null || !typeof(Service).IsAssignableFrom(type))
            {
                return null;
            }
            var copy = new Intent(intent);
            MainLoop.Post(() => ServiceFor(type).OnStartCommand(copy, 0, ++startId));
            return intent.Component;
        }

        /// <summary>The running instance of the service class, created (OnCreate) when it is not running.</summary>
        private static Service ServiceFor(Type type)
        {
            Service service;
            lock (RunningServices)
            {
                if (RunningServices.TryGetValue(type, out service))
                {
                    return service;
                }
                service = (Service)Activator.CreateInstance(type);
                RunningServices[type] = service;
            }
            service.OnCreate();
            return service;
        }

        internal static void StopService(Service service)
        {
            lock (RunningServices)
            {
                if (!RunningServices.TryGetValue(service.GetType(), out var running) || running != service)
                {
                    return;
                }
                RunningServices.Remove(service.GetType());
            }
            service.OnDestroy();
        }

        // ---- broadcasts -------------------------------------------------------------------------------------------

        /// <summary>Delivers the broadcast to the app's receiver it names: a new receiver's OnReceive on the main loop.</summary>
        internal static void SendBroadcast(Intent intent)
        {
            var type = intent.Component?.ClassType;
            if (type == null || !typeof(BroadcastReceiver).IsAssignableFrom(type))
            {
                return;
            }
            // Only a broadcast naming a receiver class reaches a receiver here; Android also
            // delivers implicit broadcasts to matching registered receivers.
            MainLoop.Post(() => ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application, intent));
        }
    }

    /// <summary>An intent the app handed to another app, and what kind of app takes it.</summary>
    public sealed class Handoff
    {
        internal Handoff(Intent intent, Activity caller, int requestCode)
        {
            Intent = intent;
            Caller = caller;
            RequestCode = requestCode;
            Time = DateTime.Now;
        }

        public Intent Intent { get; }
        public DateTime Time { get; }
        internal Activity Caller { get; }
        internal int RequestCode { get; }
        internal bool Answered { get; set; }

        /// <summary>True while the app waits for this app's result.</summary>
        public bool AwaitsResult => Caller != null && !Answered;

        /// <summary>browser, dialer, mail, share, settings, viewer, contacts, or the package the intent names.</summary>
        public string Kind
        {
            get
            {
                var inner = Intent.Action == Intent.ActionChooser ? "share" : null;
                if (inner != null)
                {
                    return inner;
                }
                if (Intent.Component != null)
                {
                    return Intent.Component.PackageName;
                }
                var data = Intent.DataUri?.ToString() ?? "";
                switch (Intent.Action)
                {
                    case Intent.ActionDial:
                        return "dialer";
                    case Intent.ActionPick:
                        return "contacts";
                    case Intent.ActionSend:
                        return Intent.Type == "message/rfc822" || Intent.ExtrasBundle?.Values.ContainsKey(Intent.ExtraEmail) == true ? "mail" : "share";
                    case "android.intent.action.SENDTO":
                        return data.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? "mail" : "share";
                    case Intent.ActionView:
                        if (data.StartsWith("http:", StringComparison.OrdinalIgnoreCase) || data.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
                        {
                            return "browser";
                        }
                        if (data.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
                        {
                            return "dialer";
                        }
                        if (data.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
                        {
                            return "mail";
                        }
                        return "viewer";
                    default:
                        return Intent.Action != null && Intent.Action.StartsWith("android.settings.", StringComparison.Ordinal) ? "settings" : "other";
                }
            }
        }

        /// <summary>For a chooser, the intent being shared; otherwise the intent itself.</summary>
        public Intent Target => Intent.Action == Intent.ActionChooser && Intent.ExtrasBundle?.Values.TryGetValue(Intent.ExtraIntent, out var inner) == true
            ? (Intent)inner
            : Intent;

        public override string ToString() => Kind + ": " + Intents.Describe(Target);
    }
}
