/*
 * Handles an encrypted member registration code. The page first shows a loading view, then
 * LoadingAsync decrypts the code and parses its '@'-separated fields into a MemberInfo. It checks
 * that member against the stored member list and the current user. It then replaces the page
 * content on the main thread with either an error view or a success view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreVia.Config;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using AlreVia.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberAddPage : BaseContentPage
    {
        #region Constructor
        /// <summary>
        /// Members from the local member database; LoadingAsync reloads them so the count check
        /// uses the current list.
        /// </summary>
        private List<MemberCall> Members;
        private string ReadCode { get; set; }

        public MemberAddPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// readCode stays encrypted here and is decoded only in LoadingAsync.
        /// </summary>
        public MemberAddPage(string readCode)
        {
            InitializeComponent();
            ReadCode = readCode;
            Device.BeginInvokeOnMainThread(() =>
            {
                this.Content = Loading;
            });
            using (DBFenriniaMember db = new DBFenriniaMember())
            {
                Members = db.GetItems().ToList();
            }
        }
        #endregion

        #region Methods
        protected override async Task<bool> LoadingAsync()
        {
            await Task.Delay(250);
            using (DBFenriniaMember db = new DBFenriniaMember())
            {
                Members = db.GetItems().ToList();
            }
            string readCodeDecode = AlreVia.Security.Decrypt(ReadCode);
            bool isSuccess = true;
            string errorInfo = "";
            MemberInfo userInfo = null;
            // An empty decrypt result counts as an invalid code, and no fields are parsed.
            if (string.IsNullOrEmpty(readCodeDecode))
            {
                errorInfo = Translate.Value("ErrorRegisterCode");
                isSuccess = false;
            }
            else
            {
                userInfo = new MemberInfo(readCodeDecode.Split('@'));
                // These checks can all fail together, and each failure overwrites errorInfo, so
                // the last one wins: an expired code of the current user shows ErrorRegisterSelf.
                if (!userInfo.Status)
                {
                    errorInfo = Translate.Value("ErrorRegisterCode");
                    isSuccess = false;
                }
                // This allows one day of grace: a LimitTime 23 hours ago passes, 25 hours ago
                // fails.
                if (userInfo.LimitTime < DateTime.Now.AddDays(-1))
                {
                    errorInfo = Translate.Value("ErrorRegisterTime");
                    isSuccess = false;
                }
                if (userInfo.UserId.Equals(UserSettings.USER_ID))
                {
                    errorInfo = Translate.Value("ErrorRegisterSelf");
                    isSuccess = false;
                }
                // With 10 members already stored, the new one is refused, so the list never grows
                // past 10 here.
                if (Members.Count >= 10)
                {
                    errorInfo = Translate.Value("ErrorRegisterLimit");
                    isSuccess = false;
                }
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                View content;
                if (!isSuccess)
                    content = new MemberLoadErrorView(errorInfo);
                else
                    content = new MemberLoadSuccessView(this, userInfo);
                this.Content = content;
            });
            // Returns true whether or not the code was valid; the outcome is shown only through
            // the view.
            return true;
        }
        #endregion
    }
}
