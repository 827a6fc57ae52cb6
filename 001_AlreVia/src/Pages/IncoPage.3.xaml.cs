using Xamarin.Forms;

namespace AlreVia.Pages
{
    public partial class IncoPage : BaseContentPage
    {
    }
}
