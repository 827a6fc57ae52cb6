// Stands in for Android's system services as the user sees them: the notification shade, dialogs on screen,
// Play services' geofences and location, the media players and torch, and Firebase's push delivery.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Media;
using Android.Widget;

namespace Android.StandIn
{
    public static partial class AndroidDevice
    {
        internal static readonly List<NotificationChannel> Channels = new List<NotificationChannel>();
        private static readonly List<ShownNotification> Shade = new List<ShownNotification>();
        private static readonly List<ShownDialog> DialogList = new List<ShownDialog>();
        private static readonly List<RegisteredGeofence> GeofenceList = new List<RegisteredGeofence>();
        private static readonly List<MediaPlayer> PlayerList = new List<MediaPlayer>();
        private static readonly List<VideoView> VideoList = new List<VideoView>();
        internal static readonly Dictionary<string, bool> Torches = new Dictionary<string, bool>();
        internal static readonly HashSet<string> Topics = new HashSet<string>();

        // ---- notifications -----------------------------------------------------------------------------------------

        /// <summary>The notifications in the shade, oldest first.</summary>
        public static IReadOnlyList<ShownNotification> Notifications
        {
            get
            {
                lock (Shade)
                {
                    return Shade.ToList();
                }
            }
        }

        /// <summary>
        /// Shows the notification, replacing one with the same id. From Android 8 it needs an existing channel, and from
        /// Android 13 the notification permission; otherwise it is dropped, as the system does.
        /// </summary>
        internal static void PostNotification(int id, Notification notification)
        {
            if (SdkInt >= 26 && NotificationManager.GetNotificationChannel(notification.ChannelId) == null)
            {
                LogLines.Add("E/NotificationService: No Channel found for pkg=" + PackageName + ", channelId=" + notification.ChannelId + ", id=" + id);
                return;
            }
            if (SdkInt >= 33 && !GrantedPermissions.Contains(Android.Manifest.Permission.PostNotifications))
            {
                LogLines.Add("E/NotificationService: Suppressing notification from package " + PackageName + " by user request.");
                return;
            }
            lock (Shade)
            {
                Shade.RemoveAll(n => n.Id == id);
                Shade.Add(new ShownNotification(id, notification));
            }
        }

        internal static void RemoveNotification(ShownNotification shown)
        {
            lock (Shade)
            {
                Shade.Remove(shown);
            }
        }

        // ---- dialogs and toasts ----------------------------------------------------------------------------------------

        /// <summary>The dialogs on screen, the topmost last.</summary>
        public static IReadOnlyList<ShownDialog> Dialogs
        {
            get
            {
                lock (DialogList)
                {
                    return DialogList.ToList();
                }
            }
        }

        internal static void ShowDialog(Dialog dialog)
        {
            if (!(dialog is AlertDialog alert))
            {
                return;
            }
            lock (DialogList)
            {
                if (DialogList.All(d => d.Dialog != alert))
                {
                    DialogList.Add(new ShownDialog(alert));
                }
            }
        }

        internal static void DismissDialog(ShownDialog dialog)
        {
            lock (DialogList)
            {
                DialogList.Remove(dialog);
            }
        }

        // ---- location and geofences --------------------------------------------------------------------------------

        /// <summary>The device's position, or null before the host sets one.</summary>
        public static (double Latitude, double Longitude)? Location { get; private set; }

        /// <summary>Raised on the caller's thread after the position changes.</summary>
        public static event EventHandler LocationChanged;

        /// <summary>The geofences registered and not expired.</summary>
        public static IReadOnlyList<RegisteredGeofence> Geofences
        {
            get
            {
                lock (GeofenceList)
                {
                    GeofenceList.RemoveAll(g => g.Expired);
                    return GeofenceList.ToList();
                }
            }
        }

        /// <summary>
        /// Moves the device. Play services then sends ENTER for each geofence the device has come into, to the pending
        /// intent it was registered with.
        /// </summary>
        public static void SetLocation(double latitude, double longitude)
        {
            Location = (latitude, longitude);
            List<RegisteredGeofence> entered;
            lock (GeofenceList)
            {
                GeofenceList.RemoveAll(g => g.Expired);
                entered = new List<RegisteredGeofence>();
                foreach (var g in GeofenceList)
                {
                    var inside = g.Contains(latitude, longitude);
                    if (inside && !g.Inside && (g.TransitionTypes & Geofence.GeofenceTransitionEnter) != 0)
                    {
                        entered.Add(g);
                    }
                    g.Inside = inside;
                }
            }
            FireTransition(entered, Geofence.GeofenceTransitionEnter);
            LocationChanged?.Invoke(null, EventArgs.Empty);
        }

        internal static void AddGeofences(GeofencingRequest request, PendingIntent pendingIntent)
        {
            var initial = new List<RegisteredGeofence>();
            lock (GeofenceList)
            {
                foreach (ParcelableGeofence g in request.Geofences)
                {
                    GeofenceList.RemoveAll(old => old.RequestId == g.RequestId);
                    var added = new RegisteredGeofence(g, pendingIntent, MainLoop.Now);
                    if (Location.HasValue)
                    {
                        added.Inside = added.Contains(Location.Value.Latitude, Location.Value.Longitude);
                        if (added.Inside && (request.InitialTrigger & GeofencingRequest.InitialTriggerEnter) != 0 && (g.TransitionTypes & Geofence.GeofenceTransitionEnter) != 0)
                        {
                            initial.Add(added);
                        }
                    }
                    GeofenceList.Add(added);
                }
            }
            FireTransition(initial, Geofence.GeofenceTransitionEnter);
        }

        internal static void RemoveGeofences(PendingIntent pendingIntent)
        {
            lock (GeofenceList)
            {
                GeofenceList.RemoveAll(g => Same(g.PendingIntent, pendingIntent));
            }
        }

        /// <summary>Pending intents are the same when their kind, request code and intent (not counting extras) match.</summary>
        private static bool Same(PendingIntent a, PendingIntent b) =>
            a.Target == b.Target && a.RequestCode == b.RequestCode && a.Intent.Action == b.Intent.Action
            && Equals(a.Intent.DataUri, b.Intent.DataUri) && a.Intent.Type == b.Intent.Type
            && a.Intent.Component?.ToString() == b.Intent.Component?.ToString() && a.Intent.Categories.SetEquals(b.Intent.Categories);

        /// <summary>One event a pending intent, listing that intent's geofences, sent on the main loop.</summary>
        private static void FireTransition(List<RegisteredGeofence> geofences, int transition)
        {
            foreach (var group in geofences.GroupBy(g => g.PendingIntent))
            {
                var fillIn = new Intent();
                fillIn.Put(GeofencingEvent.TransitionExtra, transition);
                fillIn.Put(GeofencingEvent.GeofencesExtra, group.Select(g => (IGeofence)g.Geofence).ToArray());
                MainLoop.Post(() => group.Key.Send(fillIn));
            }
        }

        // ---- media, volume and torch ---------------------------------------------------------------------------------

        /// <summary>The media players the app holds, with what each plays.</summary>
        public static IReadOnlyList<PlayerInfo> Players
        {
            get
            {
                lock (PlayerList)
                {
                    return PlayerList.Select(p => new PlayerInfo(SourceName(p.Source), p.IsPlaying, p.Looping,
                        p.Attributes?.LegacyStreamType?.ToString() ?? p.Attributes?.Usage.ToString())).ToList();
                }
            }
        }

        /// <summary>The video views the app holds.</summary>
        public static IReadOnlyList<VideoInfo> Videos
        {
            get
            {
                lock (VideoList)
                {
                    return VideoList.Select(v => new VideoInfo(v)).ToList();
                }
            }
        }

        /// <summary>Each stream's volume, by stream name (Ring, Music, Alarm, Notification).</summary>
        public static IReadOnlyDictionary<string, int> Volumes =>
            AudioManager.Volumes.ToDictionary(p => p.Key.ToString(), p => p.Value);

        /// <summary>True while any camera's torch is on.</summary>
        public static bool TorchOn
        {
            get
            {
                lock (Torches)
                {
                    return Torches.Values.Any(on => on);
                }
            }
        }

        internal static void AddPlayer(MediaPlayer player)
        {
            lock (PlayerList)
            {
                PlayerList.Add(player);
            }
        }

        internal static void RemovePlayer(MediaPlayer player)
        {
            lock (PlayerList)
            {
                PlayerList.Remove(player);
            }
        }

        internal static void AddVideo(VideoView video)
        {
            lock (VideoList)
            {
                VideoList.Add(video);
            }
        }

        internal static void RemoveVideo(VideoView video)
        {
            lock (VideoList)
            {
                VideoList.Remove(video);
            }
        }

        /// <summary>A path under the app's assets shows as the asset's name.</summary>
        private static string SourceName(string path)
        {
            if (path == null)
            {
                return null;
            }
            var assets = Path.GetFullPath(AssetsDirectory) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path);
            return full.StartsWith(assets, StringComparison.Ordinal) ? full.Substring(assets.Length).Replace(Path.DirectorySeparatorChar, '/') : path;
        }

        // ---- push messages -------------------------------------------------------------------------------------------

        /// <summary>The device's push token: made once and kept in the device's storage.</summary>
        public static string FcmToken
        {
            get
            {
                lock (Gate)
                {
                    var file = Path.Combine(DataDirectory, "fcm_token");
                    if (!File.Exists(file))
                    {
                        Directory.CreateDirectory(DataDirectory);
                        File.WriteAllText(file, NewToken());
                    }
                    return File.ReadAllText(file).Trim();
                }
            }
        }

        private static string NewToken()
        {
            var bytes = new byte[32];
            using (var random = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ":APA91b" + Guid.NewGuid().ToString("N");
        }

        private static Type MessagingServiceType() =>
            AppTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t));

        /// <summary>
        /// Delivers a data message as the Firebase SDK does: the app's messaging service gets it (OnMessageReceived),
        /// whether the app is in front, in the background or closed. An app without a messaging service drops it.
        /// </summary>
        public static void DeliverPush(IDictionary<string, string> data, string from = null)
        {
            var service = MessagingServiceType();
            if (service == null)
            {
                LogLines.Add("W/FirebaseMessaging: no service for message from " + from);
                return;
            }
            var message = new Firebase.Messaging.RemoteMessage(from, data);
            MainLoop.Post(() => ((Firebase.Messaging.FirebaseMessagingService)ServiceFor(service)).OnMessageReceived(message));
        }
    }

    /// <summary>A notification in the shade.</summary>
    public sealed class ShownNotification
    {
        private readonly Notification notification;

        internal ShownNotification(int id, Notification notification)
        {
            Id = id;
            this.notification = notification;
            Time = DateTime.Now;
        }

        public int Id { get; }
        public DateTime Time { get; }
        public string ChannelId => notification.ChannelId;
        public string Title => notification.Title;
        public string Text => notification.Text;
        public string BigText => notification.BigText;
        public string Sound => notification.Sound;
        public bool AutoCancel => notification.AutoCancel;

        /// <summary>The intent a tap sends, or null when tapping does nothing.</summary>
        public Intent Intent => notification.ContentIntent?.Intent;

        /// <summary>The user taps it: an auto-cancel notification leaves the shade and its pending intent is sent.</summary>
        public void Tap()
        {
            if (AutoCancel)
            {
                AndroidDevice.RemoveNotification(this);
            }
            notification.ContentIntent?.Send();
        }

        public override string ToString() => "[" + Id + "] " + Title + ": " + (BigText ?? Text);
    }

    /// <summary>A dialog on screen: its texts, buttons or list, and an edit field if it has one.</summary>
    public sealed class ShownDialog
    {
        internal ShownDialog(AlertDialog dialog)
        {
            Dialog = dialog;
        }

        internal AlertDialog Dialog { get; }

        public string Title => Dialog.Title;
        public string Message => Dialog.Message;
        public bool Cancelable => Dialog.Cancelable;

        /// <summary>The button texts: positive, negative, neutral (as present).</summary>
        public IReadOnlyList<string> Buttons => Dialog.Buttons.OrderBy(b => -b.Key).Select(b => b.Value.Text).ToList();

        /// <summary>The rows of a list dialog (an action sheet), or empty.</summary>
        public IReadOnlyList<string> Items => Dialog.Items ?? Array.Empty<string>();

        /// <summary>The text of the dialog's edit field; null when it has none.</summary>
        public string EditText
        {
            get => (Dialog.View as EditText)?.Text;
            set
            {
                if (Dialog.View is EditText edit)
                {
                    edit.Text = value;
                }
            }
        }

        /// <summary>Presses the button with the text: the dialog closes and the button's handler runs.</summary>
        public void Click(string buttonText)
        {
            var button = Dialog.Buttons.First(b => b.Value.Text == buttonText);
            AndroidDevice.DismissDialog(this);
            button.Value.Handler?.Invoke(Dialog, new DialogClickEventArgs(button.Key));
        }

        /// <summary>Taps a row of a list dialog.</summary>
        public void ClickItem(int index)
        {
            AndroidDevice.DismissDialog(this);
            Dialog.ItemsHandler?.Invoke(Dialog, new DialogClickEventArgs(index));
        }

        /// <summary>Back or a tap outside: closes a cancelable dialog; returns false when it is not cancelable.</summary>
        public bool Cancel()
        {
            if (!Dialog.Cancelable)
            {
                return false;
            }
            AndroidDevice.DismissDialog(this);
            Dialog.OnCancel?.Invoke();
            return true;
        }

        public override string ToString() => (Title + " " + Message).Trim() + " [" + string.Join("|", Buttons.Concat(Items)) + "]";
    }

    /// <summary>A geofence Play services watches.</summary>
    public sealed class RegisteredGeofence
    {
        internal RegisteredGeofence(ParcelableGeofence geofence, PendingIntent pendingIntent, TimeSpan added)
        {
            Geofence = geofence;
            PendingIntent = pendingIntent;
            ExpiresAt = geofence.ExpirationDuration < 0 ? (TimeSpan?)null : added + TimeSpan.FromMilliseconds(geofence.ExpirationDuration);
        }

        internal ParcelableGeofence Geofence { get; }
        internal PendingIntent PendingIntent { get; }
        internal bool Inside { get; set; }

        public string RequestId => Geofence.RequestId;
        public double Latitude => Geofence.Latitude;
        public double Longitude => Geofence.Longitude;
        public float Radius => Geofence.Radius;
        public int TransitionTypes => Geofence.TransitionTypes;

        /// <summary>On the main loop's clock; null when it never expires.</summary>
        public TimeSpan? ExpiresAt { get; }

        /// <summary>The intent its transitions are sent to.</summary>
        public Intent Intent => PendingIntent.Intent;

        internal bool Expired => ExpiresAt.HasValue && MainLoop.Now >= ExpiresAt.Value;

        /// <summary>Within the radius, by great-circle distance.</summary>
        public bool Contains(double latitude, double longitude)
        {
            const double EarthRadius = 6371008.8;
            double Rad(double d) => d * Math.PI / 180;
            var dLat = Rad(latitude - Latitude);
            var dLng = Rad(longitude - Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(Rad(Latitude)) * Math.Cos(Rad(latitude)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(a))) <= Radius;
        }

        public override string ToString() => RequestId + " (" + Latitude + ", " + Longitude + ") r=" + Radius;
    }

    public sealed class PlayerInfo
    {
        internal PlayerInfo(string source, bool isPlaying, bool looping, string stream)
        {
            Source = source;
            IsPlaying = isPlaying;
            Looping = looping;
            Stream = stream;
        }

        public string Source { get; }
        public bool IsPlaying { get; }
        public bool Looping { get; }
        public string Stream { get; }
    }

    /// <summary>A video view: what it shows and whether it plays.</summary>
    public sealed class VideoInfo
    {
        private readonly VideoView video;

        internal VideoInfo(VideoView video)
        {
            this.video = video;
        }

        public string Source => video.Source;
        public bool IsPlaying => video.IsPlaying;
        public int Position => video.Position;

        /// <summary>Playback reaches the end: the view reports completion on the main loop.</summary>
        public void Complete()
        {
            MainLoop.Post(video.Complete);
        }
    }
}
