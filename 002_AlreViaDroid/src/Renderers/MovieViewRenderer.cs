/*
 * Plays a MovieView through a native Android VideoView. The element's OnTopStart, OnPlay and
 * OnStop events drive playback. When a clip finishes, the renderer calls the element's Complete.
 * The source is applied on attach and again whenever the Source property changes. Dispose unhooks
 * every handler before releasing the native view.
 */
using Android.App;
using Android.Media;
using Android.Content;
using Android.Widget;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AlreVia.Droid.Renderers;
using Xamarin.Forms.Internals;
using System;
using AlreVia.Views;
using Xamarin.Essentials;
using AlreVia.Droid;

[assembly: ExportRenderer(typeof(MovieView), typeof(MovieViewRenderer))]
namespace AlreVia.Droid.Renderers
{
    [Preserve(AllMembers = true)]
    public class MovieViewRenderer : ViewRenderer<MovieView, VideoView>
    {
        /// <summary>
        /// Same object as Control once SetNativeControl has run.
        /// </summary>
        VideoView videoView;
        private MovieView View => Element;

        public MovieViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<MovieView> e)
        {
            base.OnElementChanged(e);

            // The native view and event hooks are created only when no element was attached
            // before.
            if (e.OldElement == null)
            {
                var element = e.NewElement;

                videoView = new VideoView(Context);
                videoView.SetX((float)0);
                videoView.SetY((float)0);
                videoView.SetMinimumHeight((int)element.MinimumHeightRequest);
                videoView.SetMinimumWidth((int)element.MinimumWidthRequest);
                // Completion reports the end of playback back to the element through Callback.
                videoView.Completion += Callback;
                View.OnTopStart += View_OnTopStart;
                View.OnPlay += View_OnPlay;
                View.OnStop += View_OnStop;
                SetNativeControl(videoView);


            }
            // Runs after every element change, including the first attach, so a source set in XAML
            // plays without waiting for a property change.
            SetSource();
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Property changes that arrive before the native view exists are ignored.
            if (videoView == null)
                return;

            if (e.PropertyName == MovieView.SourceProperty.PropertyName)
            {
                SetSource();
            }
        }
        private void Callback(object sender, EventArgs e)
        {
            if (View != null)
            {
                View.Complete();
            }
        }

        /// <summary>
        /// Rewinds to the start before playing, so playback always begins from the first frame.
        /// </summary>
        private void View_OnTopStart()
        {
            if (videoView != null)
            {
                videoView.SeekTo(0);
                videoView.Start();
            }
        }

        private void View_OnPlay()
        {
            if (videoView != null)
            {
                videoView.Start();
            }
        }

        /// <summary>
        /// Stop maps to Pause, so a later OnPlay resumes from the same position.
        /// </summary>
        private void View_OnStop()
        {
            if (videoView != null)
            {
                videoView.Pause();
            }
        }

        /// <summary>
        /// A URI source is parsed and starts playing at once.
        /// </summary>
        private void SetSource()
        {
            if (Element?.Source == null)
                return;

            if (Element.Source is UriVideoSource uriVideoSource)
            {
                var uri = global::Android.Net.Uri.Parse(uriVideoSource.Uri);
                Control.SetVideoURI(uri);
                Control.Start();
            }
            else if (Element.Source is FileVideoSource fileVideoSource)
            {
                // Only a file named exactly "campaign.mp4" is mapped, to the bundled raw resource.
                // Its path is set but playback is not started, and other file names are ignored.
                if (fileVideoSource.File == "campaign.mp4")
                {
                    string path = $"android.resource://{Android.App.Application.Context.PackageName}/{Resource.Raw.campaign}";
                    Control.SetVideoPath(path);
                }
            }
        }

        /// <summary>
        /// The element handlers are removed first. The native view is paused before it is disposed,
        /// and the field is cleared so the other handlers skip it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            View.OnTopStart -= View_OnTopStart;
            View.OnPlay -= View_OnPlay;
            View.OnStop -= View_OnStop;
            if (videoView != null)
            {
                videoView.Completion -= Callback;
                videoView.Pause();
                videoView.Dispose();
                videoView = null;
            }
            base.Dispose(disposing);
        }
    }
}
