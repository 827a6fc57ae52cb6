/*
 * Shows a local content file in the Web view under the given title. The constructor stores the
 * file name and hooks size changes. LoadingAsync then points the view at the file's local path.
 */
#pragma warning disable 1591

namespace AlreVia.Pages {
    using System;
    using Xamarin.Forms;
    
    
    public partial class LocalWebPage : global::AlreVia.Pages.BaseContentPage {
        
	private string FileName;
	private bool IsFirstChanged;
        
        public LocalWebPage() {
            this.InitializeComponent();
        }
        
        public LocalWebPage(string title, string fileName) {
            this.InitializeComponent();
            base.Title = title;
	    FileName = fileName;

	    Web.SizeChanged += Handle_SizeChanged;
        }

	void Handle_SizeChanged(object sender, EventArgs e) {
	    View view = sender as View;
	    // Pins the view to its current measured height and anchors it at the top, so it keeps that
	    // height rather than filling the layout.
	    view.HeightRequest = view.Height;
	    view.VerticalOptions = LayoutOptions.Start;

	    // The first size change only sets the flag. The second pins again and then unsubscribes,
	    // so the pin runs on exactly two size changes.
	    if (!IsFirstChanged) {
		IsFirstChanged = true;
		return;
	    }

	    view.SizeChanged -= Handle_SizeChanged;
	}
        
	protected override async System.Threading.Tasks.Task<bool> LoadingAsync() {
	    await System.Threading.Tasks.Task.Delay(0);
	    // Source is set on the main thread because the web view is a UI element. The path is
	    // "Content/" followed by the constructor's file name.
	    Device.BeginInvokeOnMainThread(() => {
		Web.Source = App.FileService.GetLocalPath($"Content/{FileName}");
	    });

	    return true;
	}

	void Handle_Navigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e) {
            // Runs once: after the first completed navigation it listens to Navigating instead and
            // stops handling Navigated.
            Web.Navigating += Handle_Navigating;
            Web.Navigated -= Handle_Navigated;
        }

        void Handle_Navigating(object sender, Xamarin.Forms.WebNavigatingEventArgs e) {
        }
    }
}

#pragma warning restore 1591
