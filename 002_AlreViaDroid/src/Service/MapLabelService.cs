/*
 * Draws a text label centred on the ic_map_label drawable and returns the result as a PNG stream.
 */
using System.IO;
using Android.Content.Res;
using Android.Graphics;
using AlreVia.Service;
using Application = Android.App.Application;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.MapLabelService))]
namespace AlreVia.Droid.Service
{
    public class MapLabelService : IMapLabel
    {
        public Stream GetStream(string text)
        {
            var context = Application.Context;
            int drawableId = context.Resources.GetIdentifier("ic_map_label", "drawable", context.PackageName);
            
            Bitmap bitmap1 = BitmapFactory.DecodeResource(context.Resources, drawableId);
            // Decoded resources can be immutable, so a mutable copy is drawn on instead; a missing
            // config falls back to ARGB 8888.
            Bitmap.Config config = bitmap1.GetConfig();
            if (config == null)
                config = Bitmap.Config.Argb8888;
            Bitmap bitmap = bitmap1.Copy(config, true);
            Canvas canvas = new Canvas(bitmap);
            // Text size is 12 scaled by device density, e.g. 24 pixels at density 2.
            Paint previewLabelTextPaint = new Paint(PaintFlags.AntiAlias)
            {
                Color = Android.Graphics.Color.Black,
                TextSize = (int)(12 * App.MyDevice.Density)
            };

            Rect textBounds = new Rect();
            previewLabelTextPaint.GetTextBounds(text, 0, text.Length, textBounds);
            int x = canvas.Width / 2;
            // Centres text vertically: ascent is negative, so subtracting half of descent plus
            // ascent moves the baseline below the middle.
            int y = (int)(canvas.Height / 2 - (previewLabelTextPaint.Descent() + previewLabelTextPaint.Ascent()) / 2f);
            // Horizontal centre minus half the measured text width.
            canvas.DrawText(text, x - textBounds.Width()/2, y, previewLabelTextPaint);
            // After compression the stream is positioned at its end.
            Stream stream = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
            return stream;
        }
    }
}
