// Stand-in for Rg.Plugins.Popup's PopupPage: a ContentPage shown over the app on PopupNavigation's own stack.
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked
        {
            get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); }
            set { SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        }

        /// <summary>The back key closes the popup unless the popup handles it.</summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        /// <summary>The user taps outside the popup: it closes when CloseWhenBackgroundIsClicked is set.</summary>
        public void SendBackgroundClick()
        {
            if (CloseWhenBackgroundIsClicked)
            {
                PopupNavigation.Instance.RemovePageAsync(this);
            }
        }
    }
}
