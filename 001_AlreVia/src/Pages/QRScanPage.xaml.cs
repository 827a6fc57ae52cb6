/*
 * Runs a ZXing scanner view on a modal page and passes each decoded text to OnScan subscribers.
 * Scanning runs only while the page is on screen, and on iOS, loading first checks for camera
 * permission and asks for it if needed. Only Android shows a close button, which pops the page and
 * raises OnClose.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing;

namespace AlreVia.Pages
{
    public class QRScanEventArgs : EventArgs
    {
        public string ReadCode { get; set; }

        public QRScanEventArgs(string readCode)
        {
            ReadCode = readCode;
        }
    }

    public partial class QRScanPage : BaseContentPage
    {
        /// <summary>
        /// Both events start with an empty delegate, so they always have at least one handler.
        /// </summary>
        public event EventHandler<QRScanEventArgs> OnScan = delegate { };
        public event EventHandler<EventArgs> OnClose = delegate { };

        public QRScanPage()
        {
            InitializeComponent();
            this.CloseButton.IsVisible = Device.RuntimePlatform.Equals("Android");
        }

        void Handle_OnScanResult(Result result)
        {
            // Analysis stops while subscribers run synchronously, so no new frame is decoded until
            // they return.
            this.zxing.IsAnalyzing = false;
            this.OnScan?.Invoke(this, new QRScanEventArgs(result.Text));
            this.zxing.IsAnalyzing = true;
        }

        protected override async Task<bool> LoadingAsync()
        {
            if (Device.RuntimePlatform.Equals("iOS"))
            {
                var cameraStatus = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
                if (cameraStatus != Xamarin.Essentials.PermissionStatus.Granted)
                {
                    cameraStatus = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
                    if (cameraStatus != Xamarin.Essentials.PermissionStatus.Granted)
                    {
                        await DisplayAlert("デジポリス", "カメラへの権限が付与されていないので使用できません。", "キャンセル");
                    }
                }
            }
            // Reports success even when permission is denied; the user only sees the alert.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.zxing.IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            this.zxing.IsScanning = false;
            base.OnDisappearing();
        }

        void Handle_Custom_Close_Clicked(object sender, EventArgs e)
        {
            // Does nothing when App.Processing.RunPossible returns false.
            if (!App.Processing.RunPossible()) return;
            // The pop is not awaited, so OnClose fires while the page may still be closing.
            this.Navigation.PopModalAsync(false);
            this.OnClose?.Invoke(sender, e);
        }
    }
}
