/*
 * Maps the shared clickable view to an Android renderer built on the clickable base for
 * pressed-state dimming, and adds a click handler that sets the opacity back to full.
 */
using System;
using Android.Content;
using Android.Views;
using AlreVia.Views;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.ClickableView), typeof(AlreVia.Droid.Renderers.ClickableViewRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class ClickableViewRenderer : ClickableBaseRenderer<ClickableView, View>
    {
        public ClickableViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ClickableView> e)
        {
            base.OnElementChanged(e);
            var button = e.NewElement;
            if (button != null)
            {
                // Attached for each new element; an exception from setting opacity is caught and
                // discarded.
                button.Clicked += (sender, arg) =>
                {
                    try
                    {
                        Alpha = 1;
                    }
                    catch (Exception err)
                    {
                    }
                };
            }
        }
    }
}
