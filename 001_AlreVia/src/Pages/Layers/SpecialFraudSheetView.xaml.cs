/*
 * Code-behind for the scam call list sheet; it only loads its XAML and inherits the rest from
 * BottomSheetView.
 */
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Layers
{
    /// <summary>
    /// アポ電情報の一覧シート
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpecialFraudSheetView : Views.BottomSheetView
    {
        public SpecialFraudSheetView()
        {
            InitializeComponent();
        }
    }
}
