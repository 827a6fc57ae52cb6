/*
 * Declares the private view fields that other members of the partial IncoPage class share; each
 * stays null until assigned, so code reading them must run after that.
 */
using Xamarin.Forms;
using AlreVia.Views;

namespace AlreVia.Pages
{
    public partial class IncoPage : BaseContentPage
    {
        /// <summary>
        /// 画面の部品(IncoPage.LayoutのInitializeComponentで作る)
        /// </summary>
        private Layout<View> Body;
        /// <summary>
        /// Two gradient backgrounds are kept, one named for night.
        /// </summary>
        private GradientContentView BackGroundImage;
        private GradientContentView BackGroundImageNight;
        private Image DayStatus;
        private ContentView GradationView;
        private Image HouseImage;
        private Image IncoImage;
        private StackLayout RankBox;
        private Label RankTitle;
        private StackLayout RankLayout;
        private Label RankName;
        private Image RankImage;
        private Label BindPoint;
        /// <summary>
        /// Four tappable ClickableView controls.
        /// </summary>
        private ClickableView TestButton;
        private ClickableView HelpButton;
        private ClickableView LevelUpButton;
        private ClickableView LevelDownButton;
    }
}
