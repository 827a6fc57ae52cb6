using Xamarin.Forms;

namespace AlreVia.Pages
{
    public class BaseNavigationPage : NavigationPage
    {
        /// <summary>
        /// Starts with no root page. The other constructor starts with a given root.
        /// </summary>
        public BaseNavigationPage() : base()
        {

        }

        public BaseNavigationPage(Page page) : base(page)
        {

        }
    }
}
