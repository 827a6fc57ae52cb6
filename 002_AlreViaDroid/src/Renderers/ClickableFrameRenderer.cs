/*
 * Maps the shared clickable frame to an Android renderer on the clickable base, which gives half
 * opacity while pressed; here a click handler is added that restores full opacity once the element
 * reports a click.
 */
using System;
using Android.Content;
using Android.Views;
using AlreVia.Views;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.ClickableFrame), typeof(AlreVia.Droid.Renderers.ClickableFrameRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class ClickableFrameRenderer : ClickableBaseRenderer<ClickableFrame, View>
    {
        public ClickableFrameRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ClickableFrame> e)
        {
            base.OnElementChanged(e);
            var button = e.NewElement;
            if (button != null)
            {
                // Subscribed once per new element; an exception from setting opacity is caught and
                // dropped.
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
