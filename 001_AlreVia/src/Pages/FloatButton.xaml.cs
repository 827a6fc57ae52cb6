/*
 * A Material-styled frame whose four properties read and write two child elements, IconButton and
 * TitleLabel, created from XAML; it keeps no state of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FloatButton : Views.MaterialFrame
    {
        public FloatButton()
        {
            // Must run before any property is used, since it creates IconButton and TitleLabel,
            // which every property accessor reads and writes directly.
            InitializeComponent();
        }

        public ImageSource Icon
        {
            get
            {
                return IconButton.Source;
            }
            set
            {
                IconButton.Source = value;
            }
        }

        public Color IconColor
        {
            get
            {
                return IconButton.ImageColor;
            }
            set
            {
                IconButton.ImageColor = value;
            }
        }

        public string Title
        {
            get
            {
                return TitleLabel.Text;
            }
            set
            {
                TitleLabel.Text = value;
            }
        }

        public Color TitleColor
        {
            get
            {
                return TitleLabel.TextColor;
            }
            set
            {
                TitleLabel.TextColor = value;
            }
        }
    }
}
