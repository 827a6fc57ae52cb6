/*
 * Lets the user change their nickname and avatar. LoadingAsync fills the bindable properties from
 * App.Profiles. The avatar popup writes the chosen id back into the page and into the Avatar
 * element's ClassId. The save handler then reads that ClassId and the nickname entry, checks them
 * and asks for confirmation. It builds a UserProfile from the stored profile fields, the new
 * values and the locally stored member ids, and passes it to App.Profiles.ChangeProfile, closing
 * the page only when that returns true.
 */
using AlreVia.Component;
using AlreVia.Config;
using AlreVia.Http;
using AlreVia.LocalDatabase;
using AlreVia.Localization;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileEditPage : BaseContentPage
    {
        public static readonly BindableProperty NickNameProperty = BindableProperty.Create(nameof(NickName), typeof(string), typeof(ProfileEditPage));

        public static readonly BindableProperty AvatarSourceProperty = BindableProperty.Create(nameof(AvatarSource), typeof(string), typeof(ProfileEditPage));

        /// <summary>
        /// Registered under the name AvatarID, so bindings by that name resolve to this property
        /// even though the field is named AvatarProperty.
        /// </summary>
        public static readonly BindableProperty AvatarProperty = BindableProperty.Create(nameof(AvatarID), typeof(string), typeof(ProfileEditPage));

        /// <summary>
        /// Starts with an empty handler, so invoking it needs no null check.
        /// </summary>
        public event EventHandler<EventArgs> OnEdit = (a, b) => { };

        public string NickName
        {
            get
            {
                return (string)GetValue(NickNameProperty);
            }
            set
            {
                SetValue(NickNameProperty, value);
            }
        }
        /// <summary>
        /// Stores the raw avatar id through SetValue, but reads back as a URL built from it.
        /// </summary>
        public string AvatarSource
        {
            get
            {
                // The getter returns a server URL rather than the stored id. For example, a stored
                // "3" gives the URL for "files/fenrinia/avatar_3.png", so the binding receives the
                // URL.
                return WebRequest.GetUrl(string.Format("files/fenrinia/avatar_{0}.png", GetValue(AvatarSourceProperty)), false);
            }
            set
            {
                SetValue(AvatarSourceProperty, value);
            }
        }

        public string AvatarID
        {
            get
            {
                return (string)GetValue(AvatarProperty);
            }
            set
            {
                SetValue(AvatarProperty, value);
            }
        }

        public ProfileEditPage()
        {
            InitializeComponent();
        }

        protected override async Task<bool> LoadingAsync()
        {
            // Completes at once; the await only keeps the method asynchronous, as the overridden
            // signature requires.
            await Task.Delay(0);

            NickName = App.Profiles.NICK_NAME;

            AvatarID = App.Profiles.AVATAR.ToString();
            // The same id goes to both properties: AvatarID keeps the number, while AvatarSource's
            // getter turns it into an image URL.
            AvatarSource = App.Profiles.AVATAR.ToString();

            return true;
        }

        private void Handle_Click_ShowAvatar(object sender, EventArgs e)
        {
            // If ClassId is not an integer, TryParse leaves avatarID at 0, and the popup opens
            // with 0 as the current selection.
            int.TryParse(Avatar.ClassId, out int avatarID);

            SelectAvatarPage page = new SelectAvatarPage(avatarID);
            // A new popup is created on each click, and this handler is subscribed to that
            // instance only.
            page.OnSelectAvatar += AvatarPage_OnSelectAvatar;
            Navigation.PushPopupAsync(page, AlreVia.App.Animation);
        }

        private void AvatarPage_OnSelectAvatar(object sender, EventArgs e)
        {
            View view = sender as View;

            // The tapped view's ClassId carries the chosen id; if it does not parse, 0 is stored
            // and shown.
            int.TryParse(view.ClassId, out int avatarID);

            AvatarID = avatarID.ToString();
            AvatarSource = avatarID.ToString();

            // The selection is written back to ClassId because both Save and the next popup read
            // it from there.
            Avatar.ClassId = view.ClassId.ToUpper();
        }

        private async void Handle_Click_Save(object sender, EventArgs e)
        {
            // A non-numeric ClassId is sent as avatar 0.
            int.TryParse(Avatar.ClassId, out int avatar);

            // The null-conditional Trim rejects null, empty and whitespace-only text alike.
            if (string.IsNullOrEmpty(NickNameEntry.Text?.Trim()))
            {
                await Application.Current.MainPage.DisplayAlert(Translate.Value("AppName"), Translate.Value("EmptyNickName"), "OK");

                return;
            }
            // The limit counts the untrimmed text, so 11 characters are rejected. This alert uses
            // a fixed message instead of a Translate key.
            if (NickNameEntry.Text.Length > 10)
            {
                await Application.Current.MainPage.DisplayAlert(Translate.Value("AppName"), "ニックネームは10字以内で設定してください。", "OK");

                return;
            }

            // DisplayAlert returns true only for the accept button, so Cancel ends the save with
            // nothing sent.
            if (!(await Application.Current.MainPage.DisplayAlert(Translate.Value("AppName"), Translate.Value("UpdateProfile"), Translate.Value("OK"), Translate.Value("Cancel"))))
            {
                return;
            }

            List<AlreVia.Items.MemberCall> records;

            // ToList reads every row before the using block disposes the database.
            using (DBFenriniaMember db = new DBFenriniaMember())
            {
                records = db.GetItems().ToList();
            }

            // The member user ids are copied in table order; an empty table gives an empty array.
            string[] members = new string[records.Count];

            for (int i = 0; i < records.Count; i++)
            {
                members[i] = records[i].UserId;
            }

            // Only the nickname and avatar come from this page; the other fields are resent
            // unchanged from the stored profile.
            AlreVia.Items.UserProfile profile = new AlreVia.Items.UserProfile()
            {
                UserId = UserSettings.USER_ID,
                Born = App.Profiles.BIRTH,
                Residence = App.Profiles.PREF_CODE,
                Sex = App.Profiles.SEX,
                NickName = NickNameEntry.Text.Trim(),
                Avatar = avatar,
                Members = members
            };

            if (await App.Profiles.ChangeProfile(profile))
            {
                await Application.Current.MainPage.DisplayAlert(Translate.Value("AppName"), Translate.Value("UpdateProfileSuccess"), Translate.Value("OK"));

                await Navigation.PopAsync(AlreVia.App.Animation);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(Translate.Value("AppName"), Translate.Value("UpdateProfileFailed"), Translate.Value("OK"));
            }
        }

        private void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry = sender as Entry;

            string text = e.NewTextValue;

            if (!string.IsNullOrEmpty(text))
            {
                // Every whitespace character and '@' is removed, so "a b@c" becomes "abc". Writing
                // it back raises TextChanged again, but the cleaned text has nothing left to
                // remove.
                text = Regex.Replace(text, @"[\s@]", string.Empty);

                entry.Text = text;
            }
        }
    }
}
