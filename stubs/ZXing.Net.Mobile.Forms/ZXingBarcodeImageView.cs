// Stand-in for ZXing.Net.Mobile.Forms' ZXingBarcodeImageView: an image of BarcodeValue drawn by ZXing.Net
// in BarcodeFormat with BarcodeOptions (a 32-bit BMP).
using System.IO;
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE, propertyChanged: Redraw);

        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), string.Empty, propertyChanged: Redraw);

        public static readonly BindableProperty BarcodeOptionsProperty = BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), new EncodingOptions(), propertyChanged: Redraw);

        public BarcodeFormat BarcodeFormat
        {
            get { return (BarcodeFormat)GetValue(BarcodeFormatProperty); }
            set { SetValue(BarcodeFormatProperty, value); }
        }

        public string BarcodeValue
        {
            get { return (string)GetValue(BarcodeValueProperty); }
            set { SetValue(BarcodeValueProperty, value); }
        }

        public EncodingOptions BarcodeOptions
        {
            get { return (EncodingOptions)GetValue(BarcodeOptionsProperty); }
            set { SetValue(BarcodeOptionsProperty, value); }
        }

        static void Redraw(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ZXingBarcodeImageView)bindable;
            if (string.IsNullOrEmpty(view.BarcodeValue))
            {
                view.Source = null;
                return;
            }
            // The real view leaves drawing to a platform renderer; here ZXing.Net's pixel-data
            // writer draws the code in shared code, and the result is set as the Image's Source.
            var writer = new BarcodeWriterPixelData { Format = view.BarcodeFormat, Options = view.BarcodeOptions };
            var bmp = ToBmp(writer.Write(view.BarcodeValue));
            view.Source = ImageSource.FromStream(() => new MemoryStream(bmp));
        }

        /// <summary>Wraps ZXing's BGRA pixels (top row first) in a 32-bit BMP file.</summary>
        static byte[] ToBmp(Rendering.PixelData pixels)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            var imageSize = pixels.Width * pixels.Height * 4;
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(54 + imageSize);
            writer.Write(0);
            writer.Write(54);
            writer.Write(40);
            writer.Write(pixels.Width);
            writer.Write(-pixels.Height);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write(0);
            writer.Write(imageSize);
            writer.Write(2835);
            writer.Write(2835);
            writer.Write(0);
            writer.Write(0);
            writer.Write(pixels.Pixels, 0, imageSize);
            writer.Flush();
            return stream.ToArray();
        }
    }
}
