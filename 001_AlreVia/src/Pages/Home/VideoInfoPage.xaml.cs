/*
 * Shows one bound video item, sizes its top image to a 16:9 ratio once the page width is known,
 * and opens the item's URL outside the app on click.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoInfoPage : BaseContentPage
    {
        AlreVia.Items.ItemContent VideoItem { get; set; }

        public VideoInfoPage()
        {
            InitializeComponent();
        }

        public VideoInfoPage(AlreVia.Items.ItemContent videoItem)
        {
            InitializeComponent();
            VideoItem = videoItem;
            BindingContext = videoItem;
            SizeChanged += Hnadle_SizeChanged;
        }

        private void Hnadle_SizeChanged(object sender, EventArgs e)
        {
            // 0.5625 is 9/16, so a 400-wide page gives a 225-high image.
            TopImage.HeightRequest = Width * 0.5625;
            // Unsubscribing limits the sizing to the first size change.
            SizeChanged -= Hnadle_SizeChanged;
        }

        private void Handle_Clicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri(VideoItem.Url));
        }
    }
}
