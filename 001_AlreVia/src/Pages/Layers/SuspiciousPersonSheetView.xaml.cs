/*
 * Code-behind for the precursor incident list sheet; it only loads its XAML and inherits the rest
 * from BottomSheetView.
 */
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Layers
{
    /// <summary>
    /// 前兆事案情報の一覧シート
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuspiciousPersonSheetView : Views.BottomSheetView
    {
        public SuspiciousPersonSheetView()
        {
            InitializeComponent();
        }
    }
}
