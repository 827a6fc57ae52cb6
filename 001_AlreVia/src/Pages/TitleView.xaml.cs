/*
 * A title bar built on a Grid, with an optional title image, a title label, and left and right
 * image buttons. Each setter shows its element when given a value and hides it when given null.
 * Button clicks are passed on through LeftClicked and RightClicked with the original sender and
 * arguments.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlreVia.Localization;

namespace AlreVia.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitleView : Grid {
        /// <summary>
        /// Both events start with an empty handler, so raising them works even when nothing has
        /// subscribed.
        /// </summary>
        public event EventHandler<EventArgs> LeftClicked = (a, b) => { };
        public event EventHandler<EventArgs> RightClicked = (a, b) => { };
        public TitleView() {
            InitializeComponent();
        }
        public ImageSource TitleImageSource {
            get { return TitleImage.Source; }
            set { 
                TitleImage.Source = value; 
                TitleImage.IsVisible = value != null;
            }
        }
        public string TitleLabelText {
            get { return TitleLabel.Text; }
            set {
                TitleLabel.Text = value; 
                // An empty string still counts as text and keeps the label shown; only null hides
                // it.
                TitleLabel.IsVisible = value != null;
            }
        }
        public Color TitleLabelTextColor {
            get { return TitleLabel.TextColor; }
            set {
                TitleLabel.TextColor = value;
            }
        }
        private void Handle_Clicked_Left(object sender, EventArgs e) { LeftClicked?.Invoke(sender, e); }
        public ImageSource LeftButtonImageSource {
            get { return LeftImage.Source; }
            set { 
                LeftImage.Source = value; 
                // A null source hides the whole button, not just its image, so it can't be tapped.
                LeftButton.IsVisible = value != null;
            }
        }
        private void Handle_Clicked_Right(object sender, EventArgs e) { RightClicked?.Invoke(sender, e); }
        public ImageSource RightButtonImageSource {
            get { return RightImage.Source; }
            set { 
                RightImage.Source = value; 
                RightButton.IsVisible = value != null;
            }
        }
    }
}
