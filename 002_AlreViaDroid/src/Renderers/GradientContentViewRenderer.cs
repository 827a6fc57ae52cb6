/*
 * Paints a vertical gradient behind the content of a GradientContentView before its children are
 * drawn. Colours come from the element's StartColor and EndColor and are read on every draw pass.
 */
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Xamarin.Forms.Platform.Android.VisualElementRenderer<Xamarin.Forms.View>;
using AlreVia.Views;
using AlreVia.Droid.Renderers;

[assembly: ExportRenderer(typeof(GradientContentView), typeof(GradientContentViewRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class GradientContentViewRenderer : VisualElementRenderer<GradientContentView>
    {
        public GradientContentViewRenderer(Context context) : base(context)
        {
        }
        protected override void DispatchDraw(Canvas canvas)
        {
            // StartColor is listed twice, so it stays solid from the top down to the 0.2 stop.
            int[] colors = { (int)Element.StartColor.ToAndroid(), (int)Element.StartColor.ToAndroid(), (int)Element.EndColor.ToAndroid() };
            // With Height 500, the top 100 pixels are plain StartColor. The blend to EndColor then
            // runs from y 100 to y 500.
            float[] positions = { 0.1f, 0.2f, 1 };
            LinearGradient shader = new LinearGradient(0, 0, 0, Height, colors, positions, Android.Graphics.Shader.TileMode.Mirror);
            Paint paint = new Paint
            {
                Dither = true,
            };
            paint.SetShader(shader);
            // DrawPaint fills the whole canvas. It runs before base.DispatchDraw so the children
            // are drawn on top of the gradient.
            canvas.DrawPaint(paint);
            base.DispatchDraw(canvas);
        }
    }
}
