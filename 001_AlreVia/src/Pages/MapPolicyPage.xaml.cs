/*
 * Popup that shows the map safety notice and closes only when the user agrees, saving that choice
 * first.
 */
using System;
using AlreVia.Config;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    /// <summary>
    /// 地域安全情報の注意事項、同意するまで地図の表示前に出す
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPolicyPage : PopupPage
    {
        public MapPolicyPage()
        {
            InitializeComponent();
            // Tapping outside the popup does not close it.
            CloseWhenBackgroundIsClicked = false;
        }

        /// <summary>
        /// 同意したら保存して閉じる
        /// </summary>
        async void Handle_Clicked_Agree(object sender, EventArgs e)
        {
            // The agreement is saved before the popup is removed.
            UserSettings.UpdateMapPolicy(true);
            await Navigation.RemovePopupPageAsync(this);
        }
    }
}
