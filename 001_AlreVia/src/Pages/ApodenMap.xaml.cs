/*
 * Map page that shows a loading placeholder until LoadingAsync, on the main thread, creates or
 * reuses an ApodenView, switches its map type and makes it the page content; StartLoading and
 * FinishLoading show and hide that view's overlay, and the share button passes the request on to
 * it.
 */
using System;
using System.Threading.Tasks;
using AlreVia.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApodenMap : BaseMapPage
    {
        private ApodenView ApodenView;

        public ApodenMap()
        {
            InitializeComponent();
            // Loading stays as the page content until LoadingAsync swaps in the map view.
            Content = Loading;
        }
        protected override async Task<bool> LoadingAsync()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ApodenView = ApodenView ?? new ApodenView(this);
                ApodenView.ChangeMapType();
                Content = ApodenView;
            });
            // Set as soon as the view setup is queued, possibly before it has run on the main
            // thread.
            LastLoadingTime = DateTime.Now;
            return true;
        }

        public override void Enter()
        {
            DependencyService.Get<IStatusBar>().SetColorTheme(Constants.AppColor, false);
        }

        private void Handle_Share_Clicked(object sender, EventArgs e)
        {
            ApodenView.Share();
        }

        public override void StartLoading()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Requires LoadingAsync to have created ApodenView first.
                ApodenView.Overlay.IsVisible = true;
            });
        }

        public override void FinishLoading()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ApodenView.Overlay.IsVisible = false;
            });
        }
    }
}
