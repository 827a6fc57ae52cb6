/*
 * Standalone app that hosts only the QR scan page in a navigation bar and reports each scan, or a
 * close, through one OnScan event.
 */
using System;
using AlreVia.Pages;
using Xamarin.Forms;

namespace AlreVia
{
    /// <summary>
    /// QRコード読み取り画面だけのアプリ（AndroidのScanActivityが読み込む）
    /// </summary>
    public class ScanApp : Application
    {
        /// <summary>
        /// 読み取った時に発生する。閉じた時は結果なし(null)で発生する
        /// </summary>
        public event EventHandler<QRScanEventArgs> OnScan = delegate { };

        public ScanApp()
        {
            var scanPage = new QRScanPage();
            scanPage.OnScan += (sender, e) => OnScan?.Invoke(sender, e);
            // A close is reported as OnScan with null arguments, so handlers must check for null.
            scanPage.OnClose += (sender, e) => OnScan?.Invoke(sender, null);

            MainPage = new NavigationPage(scanPage)
            {
                BarBackgroundColor = Color.SkyBlue,
                BarTextColor = Color.White,
                Title = "メンバー追加",
            };
        }
    }
}
