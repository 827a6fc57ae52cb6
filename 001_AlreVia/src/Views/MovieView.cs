/*
 * A view that holds a bindable VideoSource, null by default, and events for both directions of
 * playback control. OnTopStart, OnPlay and OnStop are for commands, and Completed is for the end
 * of playback.
 */
using System;
using AlreVia.VideoLibrary;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 動画を再生するビュー、OnTopStart・OnPlay・OnStopで再生を操作する
    /// </summary>
    public class MovieView : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(MovieView), null);

        /// <summary>
        /// 動画の元
        /// </summary>
        public VideoSource Source
        {
            get { return (VideoSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// 最初から再生
        /// </summary>
        public event Action OnTopStart;

        /// <summary>
        /// 再生
        /// </summary>
        public event Action OnPlay;

        /// <summary>
        /// 一時停止
        /// </summary>
        public event Action OnStop;

        /// <summary>
        /// 再生が最後まで終わったとき
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// 再生終了(再生側から呼ばれる)
        /// </summary>
        public void Complete()
        {
            // A C# event can be raised only inside its own class, so this public method lets the
            // playing side report the end. Completed gets this view as sender and empty args, and
            // nothing happens with no subscribers.
            Completed?.Invoke(this, EventArgs.Empty);
        }
    }
}
