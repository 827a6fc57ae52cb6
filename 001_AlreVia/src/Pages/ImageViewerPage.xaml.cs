/*
 * Shows an image in a popup page: the source given to the constructor is applied the first time
 * the page appears, and tapping the background closes the popup.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageViewerPage
    {
        /// <summary>
        /// Set on the first OnAppearing so that later appearances don't assign the image again.
        /// </summary>
        bool IsLoading;
        string ImageSource;

        public ImageViewerPage()
        {
            // With this constructor, no tap handler is added and no image source is stored.
            InitializeComponent();
        }

        public ImageViewerPage(string imageSource)
        {
            InitializeComponent();

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (sender, e) => Handle_Clicked(sender, e);
            ImageBackground.GestureRecognizers.Add(tapGestureRecognizer);

            ImageSource = imageSource;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!IsLoading)
            {
                Image.ImageSource = ImageSource;
                IsLoading = true;
            }
        }

        void Handle_Clicked(object sender, EventArgs e)
        {
            // Pops the topmost popup page.
            Navigation.PopPopupAsync();
        }
    }
}
