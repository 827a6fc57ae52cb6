/*
 * A tappable home-screen tab button built on ClickableView. The item constructor copies a
 * page-contents item's name, type name, link and hex colours into the properties used to open its
 * target, then sets IsActive. The IsActive setter applies those colours and switches between a
 * taller, larger-font active look and a smaller inactive one. Because the setter reads ThemeColor
 * and ForeColor, they must be set before IsActive, as the constructor does.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlreVia.Pages.Home
{
    public partial class HomePageButton : Views.ClickableView
    {
        public HomePageButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ホームページアイコン
        /// </summary>
        public HomePageButton(Items.PageContentsItem contentsItem,bool isActive)
        {
            InitializeComponent();
            Title= contentsItem.Name;
            //ターゲットに遷移するために必要な情報
            TargetType = System.Type.GetType(contentsItem.TypeName);
            TargetParam = contentsItem.LinkUrl;
            // Color.FromHex parses strings such as #FF0000; both colours must be assigned before
            // IsActive below, because its setter copies them onto the view.
            ThemeColor = Color.FromHex(contentsItem.BackColor);
            ForeColor = Color.FromHex(contentsItem.FontColor);
            IsActive = isActive;
        }

        public Type TargetType { get; set; }
        public string TargetParam { get; set; }
        public bool LightTheme { get; set; }
        public Color ThemeColor { get; set; }
        public Color ForeColor { get; set; }

        /// <summary>
        /// タイトル
        /// </summary>
        public new string Title
        {
            get
            {
                return TitleLabel.Text;
            }
            set
            {
                TitleLabel.Text = value;
            }
        }

        /// <summary>
        /// フォントサイズ
        /// </summary>
        public new double TitleFontSize
        {
            get
            {
                return TitleLabel.FontSize;
            }
            set
            {
                TitleLabel.FontSize = value;
            }
        }

        bool isActive;
        /// <summary>
        /// アクティブ
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                isActive = value;
                this.BackgroundColor = ThemeColor;
                TitleLabel.TextColor = ForeColor;
                //アクティブの場合
                if (isActive)
                {
                    // Setting IsActive overwrites any value given through TitleFontSize: active
                    // gives height 44 with 14-point text, inactive gives height 40 with 12-point
                    // text.
                    this.HeightRequest = 44;
                    TitleLabel.FontSize = 14;
                }
                else
                {
                    this.HeightRequest = 40;
                    TitleLabel.FontSize = 12;
                }
            }
        }
    }
}
