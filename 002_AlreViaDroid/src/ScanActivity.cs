/*
 * Runs the barcode scanner page in its own portrait activity. It forwards the first scan result to
 * ScanService.EventHandler and then closes.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms.Platform.Android;

using ZXing.Net.Mobile.Forms.Android;
using AlreVia.Droid.Service;

namespace AlreVia.Droid
{
    [Activity(Label = "ScanActivity"
        , Theme = "@style/ScanTheme"
        , Exported = false
        , NoHistory = true
        , ScreenOrientation = ScreenOrientation.Portrait)]
    public class ScanActivity : FormsAppCompatActivity
    {
        private bool isFinish;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
            // The scanner libraries are initialized before base.OnCreate and Forms.Init, and
            // OnScan is subscribed before LoadApplication.
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            ZXing.Mobile.MobileBarcodeScanner.Initialize(this.Application);
            base.OnCreate(savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            ScanApp app = new ScanApp();
            app.OnScan += App_OnScan;
            LoadApplication(app);
        }

        private void App_OnScan(object sender, Pages.QRScanEventArgs e)
        {
            // Only the first scan counts; later callbacks arriving while the activity finishes are
            // ignored.
            if (isFinish)
            {
                return;
            }
            isFinish = true;
            // Null arguments skip the handler but still close the activity.
            if (e != null)
            {
                ScanService.EventHandler?.Invoke(sender, e);
            }
            Finish();
        }

        /// <summary>
        /// Back closes the scanner without invoking ScanService.EventHandler.
        /// </summary>
        public override void OnBackPressed()
        {
            Finish();
        }
    }
}
