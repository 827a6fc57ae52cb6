// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerView and ZXingDefaultOverlay: the camera view that
// reports each code it reads while it is analyzing.
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);

        public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning
        {
            get { return (bool)GetValue(IsScanningProperty); }
            set { SetValue(IsScanningProperty, value); }
        }

        public bool IsAnalyzing
        {
            get { return (bool)GetValue(IsAnalyzingProperty); }
            set { SetValue(IsAnalyzingProperty, value); }
        }

        /// <summary>The camera reads a code: it is reported while the view is scanning and analyzing.</summary>
        public void RaiseScanResult(Result result)
        {
            if (IsScanning && IsAnalyzing)
            {
                OnScanResult?.Invoke(result);
            }
        }
    }

    /// <summary>The frame drawn over the camera view.</summary>
    public class ZXingDefaultOverlay : Grid
    {
    }
}
