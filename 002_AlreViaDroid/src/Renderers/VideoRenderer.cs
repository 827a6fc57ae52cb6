/*
 * Shows a Video element in a native VideoView with a MediaController for playback controls. The
 * source string is parsed as a URI when the element is first attached. Once the media is prepared,
 * the view is left paused on its first frame. Dispose detaches the controller, stops playback and
 * releases both native objects.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Internals;
using AlreVia.Views;
using AlreVia.Droid.Renderers;
using Android.Net;
using Android.Views;
using Android.Widget;
using AView = Android.Views.View;

[assembly: ExportRenderer(typeof(Video), typeof(VideoRenderer))]
namespace AlreVia.Droid.Renderers
{
    [Preserve(AllMembers = true)]
    public class VideoRenderer : ViewRenderer<Video,VideoView>
    {
        VideoView videoView;
        MediaController controller;
        public VideoRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Video> e)
        {
            base.OnElementChanged(e);

            // The native view is created and the source is set only when no element was attached
            // before. Later Source changes are not applied.
            if (e.OldElement == null)
            {
                var element = e.NewElement;

                videoView = new VideoView(Context);
                controller = new MediaController(Context);
                videoView.SetMediaController(controller);
                videoView.SetX((float)0);
                videoView.SetY((float)0);
                videoView.SetMinimumHeight((int)element.MinimumHeightRequest);
                videoView.SetMinimumWidth((int)element.MinimumWidthRequest);
                // The view is hidden while it is configured and shown again once setup is done.
                videoView.Visibility = ViewStates.Gone;
                SetNativeControl(videoView);
                // Source is a string that is parsed as an Android URI.
                var uri = global::Android.Net.Uri.Parse(Element.Source);
                Control.SetVideoURI(uri);
                Control.Prepared += (object sender, System.EventArgs pargs) =>
                {
                    Control.Start(); // media has to start to show the first frame
                    Control.Pause();// pause the media
                    Control.SeekTo(0);// seek to 0 to show the frame 
                };
                videoView.Visibility = ViewStates.Visible;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The controller is detached from the view before either object is disposed.
            if (controller != null && videoView != null)
            {
                videoView.SetMediaController(null);
            }
            if (controller != null)
            {
                controller.Dispose();
                controller = null;
            }
            if (videoView != null)
            {
                // Playback is stopped before the view is disposed, so no media keeps playing.
                videoView.StopPlayback();
                videoView.Dispose();
                videoView = null;
            }
            base.Dispose(disposing);
        }
    }
}
