using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 枠線のないEntry
    /// </summary>
    public class BorderlessEntry : Entry
    {
    }
}
