/*
 * The status and duration that a video player exposes, both readable and writable.
 */
using System;
namespace AlreVia.VideoLibrary
{
    public interface IVideoPlayerController
    {
        VideoStatus Status { get; set; }

        TimeSpan Duration { get; set; }
    }
}
