/*
 * Sizes the thumbnail and the whole button once, from the layout width, so the thumbnail height
 * stays at 0.5625 of that width.
 */
using System;
using AlreVia.Views;
using Xamarin.Forms;

namespace AlreVia.Pages.Home
{
    public partial class VideoCollectionButton : ClickableView
    {
        public VideoCollectionButton()
        {
            InitializeComponent();
            base.SizeChanged += Collection_SizeChanged;
        }

        void Collection_SizeChanged(object sender, EventArgs e)
        {
            float AspectRatio = 0.5625f;
            Device.BeginInvokeOnMainThread(delegate
            {
                // For a layout width of 320, the thumbnail gets 180 and the button gets 265.
                this.HeightRequest = CollectionLayout.Width * AspectRatio + 85;
                Thumb_image.HeightRequest = CollectionLayout.Width * AspectRatio;
                Thumb_image.WidthRequest = this.Width;
            });
            // Unsubscribing here means later size changes leave these heights as they are.
            base.SizeChanged -= Collection_SizeChanged;
        }
    }
}
