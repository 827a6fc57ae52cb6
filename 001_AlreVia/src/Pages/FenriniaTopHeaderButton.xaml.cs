/*
 * A header tab button whose selected state shows or hides an underline border and switches its
 * label between dark bold text and grey regular text. The label text and badge visibility read and
 * write the XAML-defined elements directly, so they hold no state of their own.
 */
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FenriniaTopHeaderButton : ClickableGrid {


        private bool isSelect;

        private Color selectedTextColor = Color.FromHex("#444444");
        private Color unselectedTextColor = Color.FromHex("#888888");


        public FenriniaTopHeaderButton() {
            // Builds the XAML elements (HeaderLabel, HeaderBorder, HeaderBadge); every property
            // below touches them, so they must not be used before this call.
            InitializeComponent();
        }

        public string HeaderLabelText {
            get { return HeaderLabel.Text; } set { HeaderLabel.Text = value; }
        }

        /// <summary>
        /// Setting true shows the border and makes the label #444444 and bold; false hides it and
        /// makes the label #888888 and regular.
        /// </summary>
        public bool IsSelect {
            set {
                this.isSelect = value;
                this.HeaderBorder.IsVisible = value;
                this.HeaderLabel.TextColor = value ? selectedTextColor : unselectedTextColor;
                this.HeaderLabel.FontAttributes = value ? FontAttributes.Bold : FontAttributes.None;
            }
            get {
                return this.isSelect;
            }
        }

        public bool BadgeVisible {
            get { return this.HeaderBadge.IsVisible; }
            set { this.HeaderBadge.IsVisible = value; }
        }
    }
}
