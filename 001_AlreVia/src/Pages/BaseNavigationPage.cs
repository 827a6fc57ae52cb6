using Xamarin.Forms;

namespace AlreVia.Pages
{
    public class BaseNavigationPage : NavigationPage
    {
        /// <summary>
        /// Hands NavigationPage a null root page. The other constructor starts with a given root.
        /// </summary>
        public BaseNavigationPage() : base(null)
        {

        }

        public BaseNavigationPage(Page page) : base(page)
        {

        }
    }
}
