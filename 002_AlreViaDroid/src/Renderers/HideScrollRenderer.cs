/*
 * Hides the scroll bars of the shared hide scroll view on Android. The native child may not exist
 * yet when the element is attached, so the renderer listens to the element's property changes and
 * turns off both scroll bars of its first child each time one fires.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.HideScrollView), typeof(AlreVia.Droid.Renderers.HideScrollRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class HideScrollRenderer : ScrollViewRenderer
    {
        public HideScrollRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);

            // Continues only on the first attachment of an element; when one element replaces
            // another, it returns early without subscribing.
            if (e.OldElement != null || Element == null)
            {
                return;
            }

            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;
            }

            e.NewElement.PropertyChanged += OnElementPropertyChanged;
        }

        protected void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // The child check covers the time before content is added; any exception here is
                // swallowed.
                if (ChildCount > 0)
                {
                    GetChildAt(0).HorizontalScrollBarEnabled = false;
                    GetChildAt(0).VerticalScrollBarEnabled = false;
                }
            }
            catch
            {

            }
        }
    }
}
