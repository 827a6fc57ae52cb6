/*
 * Shows the first welcome page and moves to the second page when its Next control is clicked.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Welcome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage1 : BaseContentPage
    {
        public WelcomePage1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pushes WelcomePage2 onto the navigation stack, so the back action returns to this page.
        /// </summary>
        private void Handle_Clicked_Next(object sender, EventArgs e)
        {
            Navigation.PushAsync(new WelcomePage2());
        }
    }
}
