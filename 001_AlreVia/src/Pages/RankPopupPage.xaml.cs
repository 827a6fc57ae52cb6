/*
 * Shows a rank's name and image in a popup, with a different title and description for one rank
 * name; tapping closes it and runs the caller's callback.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RankPopupPage : PopupPage
    {
        private Action TapIncoAction { get; set; }

        public RankPopupPage(string rankName, string rankImage, Action tapIncoAction)
        {
            InitializeComponent();

            // 画面初期化
            RankName.Text = rankName;
            RankImage.Source = rankImage;
            TapIncoAction = tapIncoAction;
            // Only the compared rank name gets this title and hides RankDesc.
            PopupTitle.Text = rankName == "警視総監" ? "階級について" : "階級を上げるには？";
            RankDesc.IsVisible = rankName != "警視総監";

        }

        void Handle_Inco_Clicked(object sender, EventArgs e)
        {

            // When RunPossible is false the tap is ignored; otherwise the callback runs without
            // awaiting the close.
            if (!App.Processing.RunPossible()) return;
            this.Navigation.PopPopupAsync();
            TapIncoAction?.Invoke();
        }
    }
}
