/*
 * A framed button with an icon and a caption. Its properties read and write the icon image and
 * title label from its layout. IsActive switches the frame between a highlighted fill and border
 * and a plain white fill with a transparent border.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatrolMapViewButton : Views.MaterialFrame
    {
        /// <summary>
        /// Colours change only in the IsActive setter, so until it is first set the frame keeps the
        /// colours from its layout.
        /// </summary>
        private bool isActive;

        public PatrolMapViewButton()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return Title.Text; }
            set { Title.Text = value; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                isActive = value;

                this.BackgroundColor = isActive ? Color.FromHex("#FFD464") : Color.White;
                this.BorderColor = isActive ? Color.FromHex("#FDC44F") : Color.Transparent;
            }
        }

        public ImageSource Image
        {
            get { return IconButton.Source; }
            set { IconButton.Source = value; }
        }

        public Thickness ImageMargin
        {
            get { return IconButton.Margin; }
            set { IconButton.Margin = value; }
        }

        public Thickness TitleMargin
        {
            get { return Title.Margin; }
            set { Title.Margin = value; }
        }
    }
}
