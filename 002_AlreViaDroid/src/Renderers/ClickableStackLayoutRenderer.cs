/*
 * Maps the shared clickable stack layout to an Android renderer on the clickable base, which
 * handles touch and dims the view while pressed; the element's click event here resets the view to
 * full opacity.
 */
using System;
using Android.Content;
using Android.Views;
using AlreVia.Views;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.ClickableStackLayout), typeof(AlreVia.Droid.Renderers.ClickableStackLayoutRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class ClickableStackLayoutRenderer : ClickableBaseRenderer<ClickableStackLayout, View>
    {
        public ClickableStackLayoutRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ClickableStackLayout> e)
        {
            base.OnElementChanged(e);
            var button = e.NewElement;
            if (button != null)
            {
                // Attached per new element; any exception thrown while setting opacity is caught
                // and ignored.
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
