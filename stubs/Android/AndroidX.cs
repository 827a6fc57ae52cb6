// Stands in for the AndroidX libraries that 002 uses (AppCompat, Core: NotificationCompat, TaskStackBuilder,
// FileProvider, ViewCompat) and the placeholders of the AndroidX and Material namespaces it imports.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.StandIn;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
    }
}

namespace AndroidX.Core.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public abstract class Style : Java.Lang.Object
        {
            internal abstract void Apply(Notification notification);
        }

        public class BigTextStyle : Style
        {
            private string bigText;

            public BigTextStyle()
            {
            }

            public BigTextStyle BigText(string cs)
            {
                bigText = cs;
                return this;
            }

            internal override void Apply(Notification notification)
            {
                notification.BigText = bigText;
            }
        }

        /// <summary>Builds a notification for a channel.</summary>
        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();
            private Style style;

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Notification Build()
            {
                style?.Apply(notification);
                return notification;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetChannelId(string channelId)
            {
                notification.ChannelId = channelId;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetLargeIcon(Bitmap icon)
            {
                notification.LargeIcon = icon;
                return this;
            }

            public Builder SetPriority(int pri)
            {
                notification.Priority = pri;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                notification.SmallIcon = icon;
                return this;
            }

            public Builder SetSound(Android.Net.Uri sound)
            {
                notification.Sound = sound?.ToString();
                return this;
            }

            public Builder SetStyle(Style style)
            {
                this.style = style;
                return this;
            }
        }
    }

    /// <summary>A stack of activity intents to start together, as a notification tap does.</summary>
    public class TaskStackBuilder : Java.Lang.Object
    {
        private readonly List<Intent> intents = new List<Intent>();

        private TaskStackBuilder()
        {
        }

        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder();

        public TaskStackBuilder AddNextIntent(Intent nextIntent)
        {
            intents.Add(nextIntent);
            return this;
        }

        /// <summary>Adds the declared parents of the activity; the app's activities declare none.</summary>
        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass)
        {
            return this;
        }

        /// <summary>
        /// The flags are ignored here, and a pending intent is returned even when no intents were
        /// added. AndroidX passes the flags to the system and throws when the stack is empty.
        /// </summary>
        public PendingIntent GetPendingIntent(int requestCode, int flags) =>
            new PendingIntent(PendingIntent.Kind.Activities, requestCode, intents);
    }
}

namespace AndroidX.Core.Content
{
    /// <summary>Shares the app's files as content URIs under its authority.</summary>
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// This stub builds the URI from the authority and the file's absolute path under a fixed
        /// "files" segment. AndroidX maps the path through the roots declared for the provider and
        /// rejects files outside them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            return Android.Net.Uri.Parse("content://" + authority + "/files" + file.AbsolutePath);
        }
    }
}

namespace AndroidX.Core.View
{
    public class ViewCompat : Java.Lang.Object
    {
        public static void SetElevation(Android.Views.View view, float elevation)
        {
            view.Elevation = elevation;
        }
    }
}
