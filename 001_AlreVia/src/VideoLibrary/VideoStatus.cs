/*
 * Playback states of a video player: not ready, playing or paused.
 */
namespace AlreVia.VideoLibrary
{
    public enum VideoStatus
    {
        NotReady,
        Playing,
        Paused
    }
}
