/*
 * Renders the shared custom button on Android as a standard button with the native control's
 * internal padding removed; the draw and layout overrides only pass through to the base.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Task = System.Threading.Tasks.Task;
using AlreVia.Views;
using Java.Lang;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.CustomButton), typeof(AlreVia.Droid.Renderers.CustomButtonRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class CustomButtonRenderer : ButtonRenderer
    {
        public CustomButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            // Control can be null at this point, so the call is guarded; padding is reset each
            // time OnElementChanged runs.
            Control?.SetPadding(0, 0, 0, 0);
        }
    }
}
