/*
 * Maps the shared clickable absolute layout to an Android renderer built on the clickable base,
 * which dims the view while it is pressed and handles touch; this subclass adds a click handler
 * that puts the opacity back to full.
 */
using System;
using Android.Content;
using Android.Views;
using AlreVia.Views;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.ClickableAbsoluteLayout), typeof(AlreVia.Droid.Renderers.ClickableAbsoluteLayoutRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class ClickableAbsoluteLayoutRenderer : ClickableBaseRenderer<ClickableAbsoluteLayout, View>
    {
        public ClickableAbsoluteLayoutRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ClickableAbsoluteLayout> e)
        {
            base.OnElementChanged(e);
            var button = e.NewElement;
            if (button != null)
            {
                // A new handler is attached each time a new element arrives; any exception from
                // setting opacity is caught and ignored.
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
