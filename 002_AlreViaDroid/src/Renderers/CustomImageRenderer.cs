/*
 * Tints the shared custom image on Android with its ImageColor. The tint is applied when the
 * element is attached and again whenever the color or the image source changes, and Transparent
 * means no tint. Each change also invalidates the view so it redraws.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.CustomImage), typeof(AlreVia.Droid.Renderers.CustomImageRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class CustomImageRenderer : ImageRenderer
    {
        public CustomImageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            SetImageColor();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == Views.CustomImage.ImageColorProperty.PropertyName)
            {
                SetImageColor();
                Invalidate();
            }
            else if (e.PropertyName == Image.SourceProperty.PropertyName)
            {
                SetImageColor();
                Invalidate();
            }
        }

        /// <summary>
        /// Any color other than Transparent becomes a color filter on the native image view;
        /// Transparent clears the filter instead.
        /// </summary>
        void SetImageColor()
        {
            var composite = (Views.CustomImage)Element;

            if (Control != null && composite.ImageColor != Color.Transparent)
            {
                Control.SetColorFilter(composite.ImageColor.ToAndroid());
            }
            else if (composite.ImageColor == Color.Transparent)
            {
                Control.ClearColorFilter();
            }
        }
    }
}
