/*
 * Registers a page renderer for the shared base content page on Android; its constructor and
 * disposal only pass through to the framework's page renderer.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Pages.BaseContentPage), typeof(AlreVia.Droid.Renderers.BaseContentPageRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class BaseContentPageRenderer : PageRenderer
    {
        public BaseContentPageRenderer(Context context) : base(context)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
