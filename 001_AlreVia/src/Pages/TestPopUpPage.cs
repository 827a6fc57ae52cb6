/*
 * A popup whose background-tap closing can be switched at runtime and starts enabled; its
 * back-button handling returns a caller-set flag.
 */
using AlreVia.Views;
using Rg.Plugins.Popup.Pages;

namespace AlreVia.Pages
{
    public class TestPopUpPage : PopupPage
    {
        public TestPopUpPage()
        {
            this.CloseWhenBackgroundIsClicked = true;
        }

        public void SetCloseBackgroundClicke(bool isresult)
        {
            this.CloseWhenBackgroundIsClicked = isresult;
        }

        public bool IsBackButtonPress
        {
            get;set;
        }

        /// <summary>
        /// Returns IsBackButtonPress as the handled result, false until a caller sets it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return IsBackButtonPress;
        }
    }
}
