/*
 * Platform hook that plays a named sound file at a given volume, stops it, and reports whether it
 * is playing.
 */
namespace AlreVia.Service
{
    public interface ISound
    {
        void Play(string fileName, double volume);

        void Stop();

        bool IsPlaying();
    }
}
