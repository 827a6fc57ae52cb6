using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// リストのビューセル
    /// </summary>
    public class CustomViewCell : ViewCell
    {
    }
}
