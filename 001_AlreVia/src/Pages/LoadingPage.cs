/*
 * Popup loading page, optionally showing a message, that the back button cannot close.
 */
#pragma warning disable 1591

namespace AlreVia.Pages {
    using Xamarin.Forms;
    
    
    public partial class LoadingPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        
        public LoadingPage() {
            this.InitializeComponent();
        }
        
        public LoadingPage(string message) {
            this.InitializeComponent();
            Message.Text = message;
        }
        
        protected override bool OnBackButtonPressed() {
            // Returning true marks the back press as handled, so only code can close it.
            return true;
        }
    }
}

#pragma warning restore 1591
