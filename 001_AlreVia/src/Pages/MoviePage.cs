/*
 * Plays a video from a URL. The constructor shows the Loading view first. LoadingAsync builds the
 * player and, on the main thread, puts it into Body and makes Body the page content.
 */
#pragma warning disable 1591

namespace AlreVia.Pages {
    using System;
    using Xamarin.Forms;
    
    
    public partial class MoviePage : global::AlreVia.Pages.BaseContentPage {
        
	private AlreVia.VideoLibrary.VideoPlayer MovieView;
	private string Url = "";
        
        public MoviePage() {
            this.InitializeComponent();
        }
        
        public MoviePage(string url) {
            this.InitializeComponent();
	    Url = url;
	    // Loading stays visible until LoadingAsync replaces it with Body.
	    Content = Loading;
        }
        
	protected override async System.Threading.Tasks.Task<bool> LoadingAsync() {
	    await System.Threading.Tasks.Task.Delay(0);
	    // The player is made only on the first load. Later loads reuse it with its original source
	    // and just reattach it.
	    if (MovieView == null) {
		MovieView = new AlreVia.VideoLibrary.VideoPlayer();
		MovieView.Source = AlreVia.VideoLibrary.VideoSource.FromUri(Url);
	    }
            Device.BeginInvokeOnMainThread(new System.Action(() =>
            {
                Body.Content = MovieView;
                Content = Body;
            }));
			return true;
		}

		void Movie_OnComplete(object sender, EventArgs e) {

		}
    }
}

#pragma warning restore 1591
