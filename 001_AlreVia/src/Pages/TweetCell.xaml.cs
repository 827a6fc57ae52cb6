/*
 * Renders one tweet item bound as its context: the first image of the item, if any, fills the
 * image column, otherwise the text body widens across both columns. Clicking the cell opens the
 * item's link through the system launcher.
 */
using System;
using System.Linq;
using AlreVia.Items;
using AlreVia.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TweetCell : ClickableGrid
    {
        public TweetCell()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var tweet = BindingContext as TweetsCellItem;

            // A context that is not a tweet item, or an empty image list, gives null here, so the
            // image is hidden.
            var imageSource = tweet?.Images.FirstOrDefault();

            Image.IsVisible = imageSource != null;
            if (imageSource == null)
            {
                Grid.SetColumnSpan(TextBody, 2);
                return;
            }

            Image.Source = imageSource;
        }

        private void ClickableGrid_Clicked(object sender, EventArgs e)
        {
            var tweet = BindingContext as TweetsCellItem;
            if (tweet != null)
            {
                Launcher.OpenAsync(new Uri(tweet.LinkUrl));
            }
        }
    }
}
