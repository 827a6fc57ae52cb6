/*
 * Hosts a tweet view built from a type name that also picks the title. Loading shows a placeholder
 * first, awaits the view's own load, then shows either the view or an error view.
 */
using System.Threading.Tasks;
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TwitterPage : BaseContentPage
    {
        private TwitterView TwitterView { get; set; }

        public TwitterPage(string twitterTypeName)
        {
            InitializeComponent();
            TwitterView = new TwitterView(this, twitterTypeName);
            // Any name other than "tweets" gets the second title.
            Title = twitterTypeName == "tweets" ? "@example_prevention" : "@example_security";
        }

        protected override async Task<bool> LoadingAsync()
        {
            Device.BeginInvokeOnMainThread(() => Content = Loading);
            var isSuccess = await TwitterView.LoadingAsync();

            Device.BeginInvokeOnMainThread(() =>
            {
                Content = isSuccess ? (View)TwitterView : LoadingError;
            });
            return isSuccess;
        }
    }
}
