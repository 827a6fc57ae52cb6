/*
 * Map tab page that shows a loading view first, then swaps in a single MapView set to the crime
 * layer. Search and share go to that view, and the loading overlay on it is toggled from the main
 * thread.
 */
using System;
using System.Threading.Tasks;
using AlreVia.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    /// <summary>
    /// 地図タブ、犯罪発生情報などのレイヤーを持つMapViewを表示する
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : BaseMapPage
    {
        private MapView MapView;

        public MapPage()
        {
            InitializeComponent();
            // The page stays on the loading view until LoadingAsync posts the map.
            Content = Loading;
        }

        protected override async Task<bool> LoadingAsync()
        {
            await Task.Delay(0);
            Device.BeginInvokeOnMainThread(() =>
            {
                // 地図は一度だけ作り、再読み込みでは同じビューを使う
                MapView = MapView ?? new MapView(this, MapLayerType.Criminal);
                // Each load resets the view to the crime layer, including when the map already
                // existed.
                MapView.ChangeMapType(MapLayerType.Criminal, true);
                Content = MapView;
            });
            // Recorded once the UI work is posted, before that work has run on the main thread.
            LastLoadingTime = DateTime.Now;
            return true;
        }

        public override void Enter()
        {
            DependencyService.Get<IStatusBar>().SetColorTheme(Constants.AppColor, false);
        }

        private void Handle_Search_Clicked(object sender, EventArgs e)
        {
            // Nothing happens until the first load has created the map view.
            MapView?.Search();
        }

        private void Handle_Share_Clicked(object sender, EventArgs e)
        {
            MapView?.Share();
        }

        public override void StartLoading()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                MapView.Overlay.IsVisible = true;
            });
        }

        public override void FinishLoading()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                MapView.Overlay.IsVisible = false;
            });
        }
    }
}
