/*
 * Builds the member-registration invitation page. LoadingAsync sets an expiry one day ahead and an
 * encrypted payload of five '@'-joined fields: a random code, the user ID, nickname, avatar and
 * the expiry. The mail handler builds the same kind of payload into an invitation link. The scan
 * handler checks camera permission, then reads a code through the native IScan service on Android
 * or a modal QRScanPage elsewhere. Both scan paths end in ScanPage_OnScan, which opens
 * MemberAddPage with the code that was read.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlreVia.Config;
using AlreVia.Component;
using AlreVia.Extension;
using AlreVia.Http;
using AlreVia.Service;
using AlreVia.Views;

namespace AlreVia.Pages
{
    /// <summary>
    /// メンバー登録設定ページ
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberRegisterPage : BaseContentPage
    {
        /// <summary>
        /// Two-way bindable property holding the expiry text shown to the user; LoadingAsync writes
        /// it each time it runs.
        /// </summary>
        public static readonly BindableProperty LimitedAtProperty = BindableProperty.Create(
              nameof(LimitedAt)
            , typeof(string)
            , typeof(MemberRegisterPage)
            , null
            , BindingMode.TwoWay
        );

        /// <summary>
        /// Two-way bindable property holding the encrypted invitation payload; it is replaced on
        /// every load or reload.
        /// </summary>
        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(
              nameof(BarcodeValue)
            , typeof(string)
            , typeof(MemberRegisterPage)
            , null
            , BindingMode.TwoWay
        );

        public string LimitedAt
        {
            get { return (string)GetValue(LimitedAtProperty); }
            set { SetValue(LimitedAtProperty, value); }
        }

        public string BarcodeValue
        {
            get { return (string)GetValue(BarcodeValueProperty); }
            set { SetValue(BarcodeValueProperty, value); }
        }

        public MemberRegisterPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ページ読み込む処理を実装
        /// </summary>
        protected override async Task<bool> LoadingAsync()
        {
            // Completes at once, so the rest of the method runs synchronously.
            await Task.Delay(0);

            //共通項目
            DateTime b = DateTime.Now.AddDays(1);
            LimitedAt = b.ToString(Localization.Translate.Value("LimitedAt"));
            // The expiry field is formatted yyyyMMddHHmmss, so 09:05:03 becomes ...090503 at the
            // end of the payload.
            BarcodeValue = Security.EnCrypt(string.Format("{0}@{1}@{2}@{3}@{4}", MakeRandomCode(), UserSettings.USER_ID, App.Profiles.NICK_NAME, App.Profiles.AVATAR, b.ToString("yyyyMMddHHmmss")));

            return true;
        }

        /// <summary>
        /// リロードボタン押下時のイベント
        /// </summary>
        private async void Handle_Click_Reload(object sender, EventArgs e)
        {
            // Reloading builds a new random code and a new expiry, so it replaces the barcode
            // shown before.
            await LoadingAsync();
        }

        /// <summary>
        /// QRコードをスキャン押下時のイベント
        /// </summary>
        private async void Handle_Click_Scan(object sender, EventArgs e)
        {
            // Returns early when App.Processing.RunPossible() is false.
            if (!App.Processing.RunPossible()) return;

            var cameraStatus= await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (cameraStatus != PermissionStatus.Granted)
            {
                // && binds tighter than ||, so this reads (Denied and iOS) or ShouldShowRationale;
                // in either case the user is sent to settings instead of being asked again.
                if (cameraStatus == PermissionStatus.Denied && Xamarin.Essentials.DeviceInfo.Platform.Equals(DevicePlatform.iOS) || Permissions.ShouldShowRationale<Permissions.Camera>())
                {
                    // Prompt the user to turn on in settings
                    var open = await Application.Current.MainPage.DisplayAlert("", "カメラの権限が許可されていません。設定からカメラの権限を許可してください。", "設定を開く", "キャンセル");
                    if (open) DependencyService.Get<IOpenSettings>().OpenSettings();
                    return;
                }

                // Shows the system permission prompt; any result other than Granted ends the scan
                // with a message.
                if(await Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
                {
                    await Application.Current.MainPage.DisplayAlert("", "カメラの権限が許可されていないため、QRコードの読み取りができません。", "OK");
                    return;
                }
            }

            if (Device.RuntimePlatform.Equals("Android"))
            {
                // On Android the native scanner reports through a callback, and its event args are
                // cast to QRScanEventArgs.
                DependencyService.Get<IScan>().Start((sender2, e2) => {
                    ScanPage_OnScan(sender2, e2 as QRScanEventArgs);
                });
            }
            else
            {
                var scanPage = new QRScanPage();
                scanPage.OnScan += ScanPage_OnScan;
                await Navigation.PushModalAsync(new NavigationPage(scanPage)
                {
                    BarBackgroundColor = Color.SkyBlue,
                    BarTextColor = Color.White,
                    Title = "メンバー追加",
                }, false);
            }

        }
        /// <summary>
        /// メールで招待押下時のイベント
        /// </summary>
        private async void Handle_Click_Mail(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) return;
            
            DateTime b = DateTime.Now.AddDays(1);
            // Builds a fresh random code and expiry, so the mailed link never matches the barcode
            // on screen. The payload is URL-encoded because it is appended to a URL.
            string link = Http.WebRequest.MEMBER_REGISTER + WebUtility.UrlEncode(Security.EnCrypt(string.Format("{0}@{1}@{2}@{3}@{4}", MakeRandomCode(), UserSettings.USER_ID, App.Profiles.NICK_NAME, App.Profiles.AVATAR, b.ToString("yyyyMMddHHmmss"))));
            // SendMail returns false when mail cannot be sent; the user is then shown the
            // MailCannotUse message.
            if (!DependencyService.Get<IExternalLink>().SendMail(
                  Localization.Translate.Value("InviteMailTitle")
                , string.Format(
                      Localization.Translate.Value("InviteMailBody")
                    , App.Profiles.NICK_NAME
                    , Http.WebRequest.INSTALL_URL
                    , link
                    , b.ToString(Localization.Translate.Value("LimitedAt"))
                )
            ))
            {
                await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("MailCannotUse"), "OK");
                return;
            }
        }

        /// <summary>
        /// カメラページ、QRコードを認識できた場合
        /// </summary>
        private void ScanPage_OnScan(object sender, QRScanEventArgs e)
        {
            // Posts navigation to the main thread, whichever scan path raised the event.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Neither call is awaited. The top modal page is popped, then MemberAddPage is
                // pushed with the code that was read.
                Navigation.PopModalAsync(false);
                Navigation.PushModalAsync(new NavigationPage(new MemberAddPage(e.ReadCode))
                {
                    BarBackgroundColor = Color.SkyBlue,
                    BarTextColor = Color.White,
                }, false);
            });
        }

        /// <summary>
        /// 招待コードを作成
        /// </summary>
        private string MakeRandomCode()
        {
            Random random = null;
            //4バイトの暗号学的CS乱数を作成
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                var bs = new byte[4];
                rng.GetBytes(bs);
                // Seeds System.Random with four cryptographic random bytes read as an Int32.
                random = new Random(BitConverter.ToInt32(bs, 0));
            }
            // Next(999999) returns 0 to 999998 with no zero padding, so 42 becomes "42" and codes
            // are one to six digits long.
            return random.Next(999999).ToString();
        }



    }
}
