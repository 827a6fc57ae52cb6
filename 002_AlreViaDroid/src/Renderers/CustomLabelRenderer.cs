/*
 * Registers a renderer for every Xamarin.Forms Label that defers entirely to the stock
 * LabelRenderer and adds no behaviour of its own.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AlreVia.Droid.Renderers;
using Android.Views;

[assembly: ExportRenderer(typeof(Label), typeof(CustomLabelRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class CustomLabelRenderer : LabelRenderer
    {
        public CustomLabelRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            // Element and control setup are left to the base renderer.
            base.OnElementChanged(e);
        }
    }
}
