/*
 * Emulates a shadow with elevation, applying the element's ViewShadowEffect to the native control,
 * or to the container when there is no control. It is exported as DropShadowEffect under the
 * resolution group declared here for the whole assembly.
 */
using System;
using System.Linq;
using Android.Views;
using AndroidX.Core.View;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AlreVia.Effect;
using Android.Graphics;

[assembly: ResolutionGroupName("CyteRo")]
[assembly: ExportEffect(typeof(AlreVia.Droid.Effect.DropShadowEffect), "DropShadowEffect")]
namespace AlreVia.Droid.Effect
{
    public class DropShadowEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            try
            {
                Android.Views.View viewToEffect = Control ?? Container;

                // Get the Control shadow effect
                var effect = (ViewShadowEffect)Element.Effects.FirstOrDefault(e => e is ViewShadowEffect);
                if (effect != null)
                {
                    float radius = effect.Radius;
                    Android.Graphics.Color color = effect.Color.ToAndroid();
                    viewToEffect.Elevation = radius;
                    // Elevation takes the radius unchanged, and TranslationZ is the mean of the
                    // two distances, so 4 and 6 give 5.
                    viewToEffect.TranslationZ = (effect.DistanceX + effect.DistanceY) / 2;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cannot set property on attached control. Error: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Detaching leaves elevation and translation as they were set.
        /// </summary>
        protected override void OnDetached()
        {
        }
    }
}
