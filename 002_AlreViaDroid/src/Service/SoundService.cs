/*
 * Plays a looping alarm sound from an app asset at a volume given in percent, and restores the
 * alarm stream volume when stopped. Play records the current alarm volume, then either sets the
 * alarm stream to a minimum level and returns when the volume is 0 or below, or, if nothing is
 * playing, sets the alarm level and starts a new media player on the alarm stream. Stop restores
 * the recorded volume and releases the player.
 */
using AlreVia.Service;
using Android.Content;
using Android.Media;
using Android.App;
using Android.Content.Res;
using Java.Lang;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.SoundService))]
namespace AlreVia.Droid.Service
{
    public class SoundService : ISound
    {
        private AudioManager mAudioManager = null;
        private MediaPlayer mMediaPlayer = null;
        /// <summary>
        /// Alarm stream level captured by each Play call and restored by Stop.
        /// </summary>
        private int DefaultVolume = 0;

        public SoundService()
        {
            var context = Android.App.Application.Context;
            mAudioManager = (AudioManager)context.GetSystemService(Context.AudioService);
        }

        public bool IsPlaying()
        {
            return mMediaPlayer != null ? mMediaPlayer.IsPlaying : false;
        }

        public void Play(string fileName, double volume)
        {
            // Percent becomes a fraction: 50 gives 0.5; zero or negative gives 0.
            double Volume = volume > 0 ? volume / 100 : 0;

            DefaultVolume = mAudioManager.GetStreamVolume(Stream.Alarm);
            int maxVolume = mAudioManager.GetStreamMaxVolume(Stream.Music);

            if (Volume == 0)
            {
                mAudioManager.SetStreamVolume(Stream.Alarm, mAudioManager.GetStreamMinVolume(Stream.Music), 0);
                return;
            }
            // While sound is already playing, Play does not restart or change it, though the
            // volume it just recorded is still what Stop restores.
            if (!IsPlaying())
            {
                // The alarm level is scaled from the alarm stream's maximum, e.g. max 15 at 0.5
                // gives 7.
                mAudioManager.SetStreamVolume(Stream.Alarm, (int)(mAudioManager.GetStreamMaxVolume(Stream.Alarm) * Volume), 0);
                mMediaPlayer = new MediaPlayer();

                AudioAttributes attributes = new AudioAttributes.Builder().SetLegacyStreamType(Stream.Alarm).Build();

                mMediaPlayer.SetAudioAttributes(attributes);

                AssetFileDescriptor fd = Application.Context.Assets.OpenFd(fileName);
                mMediaPlayer.Looping = true;
                mMediaPlayer.SetDataSource(fd.FileDescriptor, fd.StartOffset, fd.Length);
                // Prepare is synchronous, so the asset is ready before Start.
                mMediaPlayer.Prepare();
                mMediaPlayer.Start();
            }
        }

        public void Stop()
        {
            if (mAudioManager != null)
            {
                mAudioManager.SetStreamVolume(Stream.Alarm, DefaultVolume, 0);
            }

            if (IsPlaying())
            {
                mMediaPlayer.Pause();
            }
            // Disposing and clearing the player makes IsPlaying report false and lets the next
            // Play build a fresh one.
            if (mMediaPlayer != null)
            {
                mMediaPlayer.Stop();
                mMediaPlayer.Dispose();
                mMediaPlayer = null;
            }
        }
    }
}
