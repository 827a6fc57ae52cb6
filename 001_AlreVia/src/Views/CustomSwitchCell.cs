using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 設定画面のスイッチセル
    /// </summary>
    public class CustomSwitchCell : SwitchCell
    {
    }
}
