/*
 * Displays a URL in a web view on a modal page. The constructor stores the URL and subscribes to
 * size changes, LoadingAsync removes the error view and loads the URL, and the close handler pops
 * the modal.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    /// <summary>
    /// 이마코코 도움말 브라우저.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FenrinialHelpWebviewPage : BaseContentPage
    {
        bool IsFirstChanged;
        string Host { get; set; }
        string Url { get; set; }

        public FenrinialHelpWebviewPage(string title, string url)
        {
            InitializeComponent();

            Title = title;
            Url = url;
            // new Uri throws if url is null or not absolute, so the page is never built and no
            // size handler is attached.
            Host = new Uri(url).Host;

            Web.SizeChanged += Handle_SizeChanged;
        }

        protected override async Task<bool> LoadingAsync()
        {
            await Task.Delay(50);

            // The child list and Source are UI state, so they are changed on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Body.Children.Remove(LoadingError);
                Web.Source = Url;
            });

            return true;
        }

        void Handle_SizeChanged(object sender, EventArgs e)
        {
            View view = sender as View;
            view.HeightRequest = view.Height;
            view.VerticalOptions = LayoutOptions.Start;

            // Height is pinned on the first two size changes only: the first call just sets the
            // flag, and the second unsubscribes.
            if (IsFirstChanged == false)
            {
                IsFirstChanged = true;
            }
            else
            {
                view.SizeChanged -= Handle_SizeChanged;
            }
        }

        void Handle_Navigating(object sender, WebNavigatingEventArgs e)
        { }

        void FinishNavigated(object sender, WebNavigatedEventArgs e)
        { }

        async void Clsoe_Clicked(object sender, EventArgs e) =>
            await Navigation.PopModalAsync(animated: false);
    }
}
