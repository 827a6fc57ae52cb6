/*
 * A modal page where the user enters a name and an email address, optionally prefilled through the
 * constructor. Accepting validates both fields, wraps them in an AddressInfo, raises ChoseAddress
 * with it and closes the modal. On the first size change, the content's measured height is pinned
 * so later layout passes keep that size.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AlreVia.Extension;
using AlreVia.Service;
using static AlreVia.Service.AddressPickup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressDirectPage : BaseContentPage
    {
        #region プロパティ
        /// <summary>
        /// Set only by the parameterized constructor; the parameterless one leaves it at 0.
        /// </summary>
        private int MailId { get; set; }
        #endregion

        #region イベントハンドラーの定義
        /// <summary>
        /// Starts with an empty delegate, so the Invoke in CheckAndTrigger runs even when nobody
        /// has subscribed.
        /// </summary>
        public event EventHandler<AddressInfoEventArgs> ChoseAddress = delegate { };
        #endregion

        #region コンストラクタ
        public AddressDirectPage()
        {
            InitializeComponent();

            //　画面の高さ調整のため
            Content.SizeChanged += Handle_SizeChanged;
        }
        /// <summary>
        /// Name and email default to empty strings, so passing only an id leaves both fields blank.
        /// </summary>
        public AddressDirectPage(int id, string name = "", string email = "")
        {
            InitializeComponent();

            MailId = id;
            Name.Text = name;
            Email.Text = email;

            //　画面の高さ調整のため
            Content.SizeChanged += Handle_SizeChanged;
        }
        #endregion

        #region イベントハンドラー
        /// <summary>
        /// Runs once: it copies the first measured Height into HeightRequest, anchors the view at
        /// Start, then unsubscribes itself.
        /// </summary>
        private void Handle_SizeChanged(object sender, EventArgs e)
        {
            //フレームワークのHeightプロパティを固定値に変換
            (sender as View).HeightRequest = (sender as View).Height;

            //フレームワークのVerticalOptionsプロパティを固定値に変換
            (sender as View).VerticalOptions = LayoutOptions.Start;

            //sizeChangeイベントハンドラの登録を解除する。
            (sender as View).SizeChanged -= Handle_SizeChanged;
        }
        private async Task CheckAndTrigger()
        {
            await Task.Delay(0);

            var address = Name.Text.Trim();
            var email = Email.Text.Trim();

            // The untrimmed text is stored, so any surrounding spaces reach the subscriber; Email
            // receives exactly one entry.
            var fullAddress = new AddressInfo();
            fullAddress.Name = Name.Text;
            fullAddress.Email.Add(Email.Text);
            // Subscribers are notified before the modal closes without animation.
            ChoseAddress.Invoke(this, new AddressInfoEventArgs(fullAddress));
            await Navigation.PopModalAsync(false);
            return;

        }

        //登録ボタンのタップ
        private async void Handle_Clicked_Accept(object sender, EventArgs e)
        {
            // Checks run in order (empty name, empty email, then format), and the first failure
            // shows an alert and stops; after Trim, whitespace-only input counts as empty.
            if (string.IsNullOrEmpty(Name.Text.Trim()))
            {
                await DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("CheckNGEmptyName"), Localization.Translate.Value("OK"));
                return;
            }
            if (string.IsNullOrEmpty(Email.Text.Trim()))
            {
                await DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("CheckNGEmptyEmailAddress"), Localization.Translate.Value("OK"));
                return;
            }
            // Expects the first behavior attached to Email to be an EmailValidatorBehavior.
            if (!(Email.Behaviors[0] as EmailValidatorBehavior).IsValid)
            {
                await DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("CheckNGEmailAddress"), Localization.Translate.Value("OK"));
                return;
            }

            await CheckAndTrigger();
        }


        #endregion

        #region 非同期処理
        /// <summary>
        /// 非同期処理
        /// </summary>
        /// <returns>trueの場合は処理終了し画面表示、false失敗</returns>
        protected override async Task<bool> LoadingAsync()
        {
            // Nothing is loaded here, so true is returned at once.
            await Task.Delay(0);
            return true;
        }
        #endregion
    }
}
