/*
 * Shows the current profile's nickname and avatar and a list of members taken from the page passed
 * to the constructor. The view refreshes only when that page raises Change: it copies the profile
 * values, then rebinds the member list and footer on the main thread. Two click handlers push the
 * member registration and profile edit pages.
 */
namespace AlreVia.Pages {
    using System;
    using System.Linq;
    using Xamarin.Forms;
    
    
    public partial class MemberSettingView : AlreVia.Pages.BaseContentView {
        
        private FenriniaPage FenriniaPage;
        
        public static readonly BindableProperty NickNameProperty = BindableProperty.Create("NickName", typeof(string), typeof(MemberSettingView), defaultValue: null);
        
        public string NickName {
            get {
                return (string)base.GetValue(NickNameProperty);
            }
            set {
                base.SetValue(NickNameProperty, value);
            }
        }
        
        public static readonly BindableProperty AvatarSourceProperty = BindableProperty.Create("AvatarSource", typeof(string), typeof(MemberSettingView), defaultValue: null);
        
        public string AvatarSource {
            get {
                // The stored value is only an identifier; each read formats it into the avatar
                // file path and passes that to GetUrl, so a null value gives "avatar_.png".
                return AlreVia.Http.WebRequest.GetUrl(string.Format("files/fenrinia/avatar_{0}.png",base.GetValue(AvatarSourceProperty)),false);
            }
            set {
                base.SetValue(AvatarSourceProperty, value);
            }
        }
        
        private double headerHeight = 44;
        
        private double memberCellHeight = 60;
        
        private double footerHeight = 60;
        
        public MemberSettingView(FenriniaPage fenriniaPage) {
            this.InitializeComponent();
            this.FenriniaPage = fenriniaPage;
            // No initial load happens here, so the view stays empty until the first Change event.
            fenriniaPage.Change += ChangeProfile;
        }
        
        private void ChangeProfile(object sender, EventArgs e) {
            // The profile values are set before the null checks, so they update even when no
            // member list exists yet.
            this.AvatarSource = App.Profiles.AVATAR.ToString();
            this.NickName = App.Profiles.NICK_NAME;
            if (this.FenriniaPage == null) {
                return;
            }
            if ((this.FenriniaPage.MemberList == null)) {
                return;
            }
            Device.BeginInvokeOnMainThread(() => {
                // Members are ordered newest UpdatedAt first; the lazy sequence is enumerated by
                // the layout.
                var memberList = this.FenriniaPage.MemberList.OrderByDescending(x => x.UpdatedAt);
                BindableLayout.SetItemsSource(this.MemberList, memberList);
                this.ListFooter.Text = (this.FenriniaPage.MemberList.Count > 0 ? Localization.Translate.Value("MemberPushLimit") : Localization.Translate.Value("NoMemberList"));
                // The footer is visible only for an empty list, so the MemberPushLimit text set
                // for a non-empty list stays hidden.
                this.ListFooter.IsVisible = this.FenriniaPage.MemberList.Count == 0;
            });
        }
        
        private void Handle_Click_Add(object sender, EventArgs e) {
            MemberRegisterPage page = new MemberRegisterPage();
            // The push is not awaited.
            _ = this.Navigation.PushAsync(page);
        }
        
        private void Handle_Click_Profile_Edit(object sender, EventArgs e) {
            ProfileEditPage page = new ProfileEditPage();
            _ = this.Navigation.PushAsync(page);
        }
    }
}
