using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 選択時に反応しないビューセル
    /// </summary>
    public class NonActionCell : ViewCell
    {
    }
}
