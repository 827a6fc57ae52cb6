/*
 * Maps the shared clickable grid to an Android renderer built on the clickable base, so the grid
 * dims while touched, and adds a click handler that returns its opacity to full.
 */
using System;
using Android.Content;
using Android.Views;
using AlreVia.Views;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.ClickableGrid), typeof(AlreVia.Droid.Renderers.ClickableGridRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class ClickableGridRenderer : ClickableBaseRenderer<ClickableGrid, Android.Widget.GridView>
    {
        public ClickableGridRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ClickableGrid> e)
        {
            base.OnElementChanged(e);
            var button = e.NewElement;
            if (button != null)
            {
                // Each new element gets its own handler; a failure while setting opacity is
                // swallowed by the empty catch.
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
