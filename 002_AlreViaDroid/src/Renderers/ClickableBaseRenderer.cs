/*
 * Supplies the shared press feedback for the clickable renderers: it takes every touch event away
 * from its child views, drops the view to half opacity while a finger is down or moving, and
 * restores full opacity on release or any other action. Subclasses add their own click handling on
 * top.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AlreVia.Views;
using Google.Android.Material.TextField;
using Xamarin.Forms.Platform.Android;
using static Android.Views.View;

namespace AlreVia.Droid.Renderers
{
    public abstract class ClickableBaseRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : Xamarin.Forms.View
        where TNativeView : View
    {
        public ClickableBaseRenderer(Context context) : base(context)
        {
        }

        public override void SetOnTouchListener(IOnTouchListener l)
        {
            base.SetOnTouchListener(l);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
        }

        /// <summary>
        /// Returning true routes all touches to this renderer's OnTouchEvent, so child views inside
        /// the clickable container never receive them.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return true;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                case MotionEventActions.Move:
                    Alpha = 0.5f;
                    break;
                case MotionEventActions.Up:
                    Alpha = 1f;
                    break;
                default:
                    Alpha = 1f;
                    break;
            }

            // Opacity is set first, and the base handler's return value is passed through
            // unchanged.
            return base.OnTouchEvent(e);
        }
    }
}
