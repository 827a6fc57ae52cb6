/*
 * A clickable grid built from compiled XAML that shows a title and an icon, forwarding both
 * properties straight to its named label and image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoreButtonView : Views.ClickableGrid
    {
        public MoreButtonView()
        {
            // Creates the named TitleLabel and IconImage, so Title and Icon can only be used after
            // this runs.
            InitializeComponent();
        }
        public string Title
        {
            get { return TitleLabel.Text; }
            set { TitleLabel.Text = value;  }
        }
        public ImageSource Icon
        {
            get { return IconImage.Source; }
            set { IconImage.Source = value; }
        }
    }
}
