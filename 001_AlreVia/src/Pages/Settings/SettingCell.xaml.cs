/*
 * Xamarin.Forms list cell whose Icon and Title properties pass straight through to an image and
 * label from its XAML, keeping no state of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingCell : ViewCell
    {
        public ImageSource Icon
        {
            set { IconImage.Source = value; }
            get { return IconImage.Source; }
        }
        public string Title
        {
            set { TitleLabel.Text = value; }
            get { return TitleLabel.Text; }
        }

        public SettingCell()
        {
            // This creates IconImage and TitleLabel, so Icon and Title work only after it runs.
            InitializeComponent();
        }
    }
}
