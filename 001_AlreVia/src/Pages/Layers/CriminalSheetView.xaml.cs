/*
 * Code-behind for the crime report list sheet; it only loads its XAML and inherits the rest from
 * BottomSheetView.
 */
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Layers
{
    /// <summary>
    /// 犯罪発生情報の一覧シート
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CriminalSheetView : Views.BottomSheetView
    {
        public CriminalSheetView()
        {
            InitializeComponent();
        }
    }
}
