/*
 * Renders the shared custom list view on Android with its vertical scroll bar hidden and with
 * finger drags blocked, so touch never scrolls the list.
 */
using System;
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.CustomListView), typeof(AlreVia.Droid.Renderers.FixListViewRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class FixListViewRenderer : ListViewRenderer
    {
        public FixListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            Control.VerticalScrollBarEnabled = false;
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Move events are consumed before they reach the list, so drags never scroll it; down
            // and up events still pass through, which keeps taps working.
            if (e.Action == MotionEventActions.Move)
                return true;

            return base.DispatchTouchEvent(e);
        }
    }
}
