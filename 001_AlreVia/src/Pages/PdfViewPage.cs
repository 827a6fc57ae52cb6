/*
 * Wraps a caller-supplied view, such as a PDF viewer, in the page's Web layout under the given
 * title.
 */
#pragma warning disable 1591

namespace AlreVia.Pages {
    using Xamarin.Forms;
    
    
    public partial class PdfViewPage : global::AlreVia.Pages.BaseContentPage {
        
        public PdfViewPage() {
            this.InitializeComponent();
        }
        
        public PdfViewPage(string title, View webView) {
            this.InitializeComponent();
            base.Title = title;

	    // Both options fill and expand, so the supplied view takes all the space Web gives it.
	    webView.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
	    webView.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;

	    Web.Children.Add(webView);
        }
    }
}

#pragma warning restore 1591
