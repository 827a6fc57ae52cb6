/*
 * ScrollView that turns off both scroll bars when it is constructed. Code that sets them later can
 * still show them.
 */
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// スクロールバーを表示しないScrollView
    /// </summary>
    public class HideScrollView : ScrollView
    {
        public HideScrollView()
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            VerticalScrollBarVisibility = ScrollBarVisibility.Never;
        }
    }
}
