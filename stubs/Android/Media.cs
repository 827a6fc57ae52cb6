// Stands in for Android.Media and Android.Hardware.Camera2 of Mono.Android: the device's volumes, players and torch.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.StandIn;

namespace Android.Media
{
    public class AudioAttributes : Java.Lang.Object
    {
        internal AudioContentType ContentType;
        internal AudioUsageKind Usage;
        internal Stream? LegacyStreamType;

        public class Builder : Java.Lang.Object
        {
            private readonly AudioAttributes attributes = new AudioAttributes();

            public AudioAttributes Build() => attributes;

            public Builder SetContentType(AudioContentType contentType)
            {
                attributes.ContentType = contentType;
                return this;
            }

            public Builder SetLegacyStreamType(Stream streamType)
            {
                attributes.LegacyStreamType = streamType;
                return this;
            }

            public Builder SetUsage(AudioUsageKind usage)
            {
                attributes.Usage = usage;
                return this;
            }
        }
    }

    public enum AudioContentType
    {
        Unknown = 0,
        Sonification = 4,
    }

    public enum AudioUsageKind
    {
        Unknown = 0,
        Notification = 5,
    }

    public enum Stream
    {
        Ring = 2,
        Music = 3,
        Alarm = 4,
        Notification = 5,
    }

    [Flags]
    public enum VolumeNotificationFlags
    {
        ShowUi = 1,
    }

    /// <summary>The device's stream volumes, each kept within its stream's range.</summary>
    public class AudioManager : Java.Lang.Object
    {
        /// <summary>
        /// Fixed ranges here; on a real device the stream ranges depend on the device.
        /// </summary>
        private static readonly Dictionary<Stream, (int Min, int Max)> Ranges = new Dictionary<Stream, (int, int)>
        {
            [Stream.Ring] = (0, 7),
            [Stream.Music] = (0, 15),
            [Stream.Alarm] = (1, 7),
            [Stream.Notification] = (0, 7),
        };

        internal readonly Dictionary<Stream, int> Volumes = new Dictionary<Stream, int>
        {
            [Stream.Ring] = 5,
            [Stream.Music] = 8,
            [Stream.Alarm] = 6,
            [Stream.Notification] = 5,
        };

        internal AudioManager()
        {
        }

        public int GetStreamMaxVolume(Stream streamType) => Ranges[streamType].Max;
        public int GetStreamMinVolume(Stream streamType) => Ranges[streamType].Min;
        public int GetStreamVolume(Stream streamType) => Volumes[streamType];

        /// <summary>
        /// The flags are ignored here, so ShowUi shows nothing; Android shows its volume panel for
        /// it.
        /// </summary>
        public void SetStreamVolume(Stream streamType, int index, VolumeNotificationFlags flags)
        {
            var range = Ranges[streamType];
            Volumes[streamType] = Math.Max(range.Min, Math.Min(range.Max, index));
        }
    }

    /// <summary>Plays one data source; the device lists it until it is released.</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        public MediaPlayer()
        {
            AndroidDevice.AddPlayer(this);
        }

        internal string Source { get; private set; }
        internal AudioAttributes Attributes { get; private set; }
        internal bool Prepared { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool Looping { get; set; }

        public void SetAudioAttributes(AudioAttributes attributes)
        {
            Attributes = attributes;
        }

        /// <summary>
        /// Offset and length are ignored and the whole file becomes the source; Android plays only
        /// that range of the descriptor.
        /// </summary>
        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length)
        {
            Source = fd.FilePath;
        }

        public void Prepare()
        {
            if (Source == null)
            {
                throw new InvalidOperationException("Prepare called in state Idle");
            }
            Prepared = true;
        }

        /// <summary>
        /// Nothing is played here, so IsPlaying stays true until Pause, Stop or Dispose; on Android
        /// it turns false when a source that does not loop comes to its end.
        /// </summary>
        public void Start()
        {
            if (!Prepared)
            {
                throw new InvalidOperationException("start called in state Initialized");
            }
            IsPlaying = true;
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        /// <summary>Stops playback; the player must be prepared again before it starts.</summary>
        public void Stop()
        {
            IsPlaying = false;
            Prepared = false;
        }

        protected override void Dispose(bool disposing)
        {
            IsPlaying = false;
            AndroidDevice.RemovePlayer(this);
            base.Dispose(disposing);
        }
    }

    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4,
    }

    public class RingtoneManager : Java.Lang.Object
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
        {
            switch (type)
            {
                case RingtoneType.Notification:
                    return Android.Net.Uri.Parse("content://settings/system/notification_sound");
                case RingtoneType.Alarm:
                    return Android.Net.Uri.Parse("content://settings/system/alarm_alert");
                // Any other type gives the ringtone URI here; Android's RingtoneManager gives null
                // for it.
                default:
                    return Android.Net.Uri.Parse("content://settings/system/ringtone");
            }
        }
    }
}

namespace Android.Hardware.Camera2
{
    /// <summary>The device's cameras and the torch of each.</summary>
    public abstract class CameraManager : Java.Lang.Object
    {
        public string[] GetCameraIdList() => AndroidDevice.CameraIds.ToArray();

        public void SetTorchMode(string cameraId, bool enabled)
        {
            if (!AndroidDevice.CameraIds.Contains(cameraId))
            {
                throw new ArgumentException("Camera " + cameraId + " not found");
            }
            lock (AndroidDevice.Torches)
            {
                AndroidDevice.Torches[cameraId] = enabled;
            }
        }
    }

    internal sealed class DeviceCameraManager : CameraManager
    {
    }
}
