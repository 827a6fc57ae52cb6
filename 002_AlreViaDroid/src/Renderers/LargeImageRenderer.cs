/*
 * Sizes the shared large image on Android so it keeps its aspect ratio at the element's laid-out
 * width. On the first property change after the element has a positive width and an ImageSource,
 * it measures the image once, either from a local file or by downloading it, sets HeightRequest to
 * the width times the image's height over its width, and then sets the element's Source. A
 * download error sets the source to a fallback name.
 */
using System;
using System.IO;
using System.Net;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.LargeImage), typeof(AlreVia.Droid.Renderers.LargeImageRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class LargeImageRenderer : ImageRenderer
    {
        /// <summary>
        /// Set before measuring starts, so the measurement starts at most once per renderer, even
        /// when it fails.
        /// </summary>
        private bool _isDecoded;

        public LargeImageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            Views.LargeImage cCImage = (Views.LargeImage)Element;
            // Any property change can reach this point, so the flag stops repeated measuring and
            // downloads as layout keeps changing the size.
            if (Element.Width > 0 && Element.Height >= 0 && !_isDecoded && cCImage.ImageSource != null)
            {
                _isDecoded = true;
                // Strings containing an http or https scheme are downloaded; anything else is
                // treated as a file path.
                if (cCImage.ImageSource.Contains("http:") || cCImage.ImageSource.Contains("https:"))
                {
                    GetHttpImageSize(cCImage.ImageSource);
                }
                else
                {
                    GetResourceImageSize(cCImage.ImageSource);
                }
            }
        }

        /// <summary>
        /// Decodes the whole file; a null bitmap, such as from an unreadable path, leaves both
        /// height and source unchanged.
        /// </summary>
        public void GetResourceImageSize(string ImageSource)
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;

            Bitmap bitmap = BitmapFactory.DecodeFile(ImageSource);
            if (bitmap != null)
            {
                // Height scales by the width ratio: a 400x300 bitmap in a 200-wide element gives
                // 300 * (200 / 400) = 150.
                var rHeight = bitmap.Height * (Element.Width / bitmap.Width);
                Element.HeightRequest = rHeight;
                Element.Source = ImageSource;
            }
        }

        /// <summary>
        /// The download runs asynchronously, and the completion handler updates the element later.
        /// </summary>
        private void GetHttpImageSize(string url)
        {
            using (WebClient webclient = new WebClient())
            {
                webclient.DownloadDataCompleted += (object sender, DownloadDataCompletedEventArgs e) =>
                {
                    // On failure the element's Source is set to the literal name offline.
                    if (e.Error != null)
                    {
                        if (Element != null)
                        {
                            Element.Source = "offline";
                        }
                        return;
                    }
                    // Missing or empty data, or bytes that do not decode, leave the element
                    // unchanged.
                    if (e.Result != null)
                    {
                        if (e.Result.Length > 0)
                        {
                            // The element may have been detached before the download finished.
                            if (Element != null)
                            {
                                Bitmap bitmap = BitmapFactory.DecodeByteArray(e.Result, 0, e.Result.Length);
                                if (bitmap != null)
                                {
                                    Size outSize = new Size(bitmap.Width, bitmap.Height);
                                    var rHeight = outSize.Height * (Element.Width / outSize.Width);
                                    Element.HeightRequest = rHeight;

                                    // The downloaded bytes are reused for display, so the image is
                                    // not fetched a second time.
                                    MemoryStream ms = new MemoryStream(e.Result);
                                    Element.Source = ImageSource.FromStream(() => ms);
                                }
                            }
                        }
                    }
                };
                webclient.DownloadDataAsync(new Uri(url));
            }
        }

        /// <summary>
        /// Reads the bounds from options and doubles the factor while both half dimensions stay
        /// above the request: 4000x3000 with a 1000x750 request gives halves 2000x1500, then 2000 /
        /// 2 = 1000 is not above 1000, so the result is 2.
        /// </summary>
        public int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            var height = options.OutHeight;
            var width = options.OutWidth;
            double inSampleSize = 1D;
            if (height > reqHeight || width > reqWidth)
            {
                var halfHeight = height / 2;
                var halfWidth = width / 2;
                while (halfHeight / inSampleSize > reqHeight && halfWidth / inSampleSize > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }
            return (int)inSampleSize;
        }
    }
}
