/*
 * Applies the element's ShadowEffect settings on Android. With a native control, the control is
 * treated as a TextView and given a text shadow layer. With only a container, the container gets a
 * fixed elevation. Any exception during attach is written to the console and the view keeps its
 * previous look.
 */
using System;
using System.Linq;
using Android.Views;
using AndroidX.Core.View;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AlreVia.Effect;
using Android.Widget;
using Android.Graphics;

[assembly: ExportEffect(typeof(AlreVia.Droid.Effect.PlatformShadowEffect), "ShadowEffect")]
namespace AlreVia.Droid.Effect
{
    public class PlatformShadowEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            try
            {
                // Get the Control shadow effect
                var effect = (ShadowEffect)Element.Effects.FirstOrDefault(e => e is ShadowEffect);
                
                // Check if effect element is not null and control object itself is not null
                if (effect != null &&
                    Control != null)
                {
                    var control = Control as TextView;
                    float radius = effect.Radius;
                    float distanceX = effect.DistanceX;
                    float distanceY = effect.DistanceY;
                    Android.Graphics.Color color = effect.Color.ToAndroid();
                    // SetShadowLayer shadows the text glyphs, not the view's outline, using the
                    // effect's blur radius, offsets and color.
                    control.SetShadowLayer(radius, distanceX, distanceY, color);
                }
                else if (effect != null && 
                         Container != null)
                {
                    float radius = effect.Radius;
                    float distanceX = effect.DistanceX;
                    float distanceY = effect.DistanceY;
                    Android.Graphics.Color color = effect.Color.ToAndroid();
                    // This branch reads the effect's values but applies a fixed elevation of 20.
                    ViewCompat.SetElevation(Container, 20);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cannot set property on attached control. Error: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Shadow and elevation remain on the view after detach.
        /// </summary>
        protected override void OnDetached()
        {
        }
    }
}
