/*
 * Collects a new ID and a password typed twice, checks them locally, then asks the server to issue
 * a device-change login and hands the returned user record to the owning page. Input checks run in
 * a fixed order, and the first one that fails shows its own localized message and ends the
 * handler, so the user sees one error at a time. Nothing is posted until every check passes and
 * the user confirms.
 */
using AlreVia.Config;
using AlreVia.Http;
using AlreVia.IncoPoint;
using AlreVia.Items;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeIssueRegisterView : ScrollView
    {
        /// <summary>
        /// Page told about the new user record after a successful request; it is set only by the
        /// constructor that takes a page.
        /// </summary>
        ChangeIssuePage Owner;
        public ChangeIssueRegisterView()
        {
            InitializeComponent();
        }
        public ChangeIssueRegisterView(ChangeIssuePage owner)
        {
            InitializeComponent();
            this.Owner = owner;
        }
        /// <summary>
        /// Empties all three inputs, for example so the view can be reused for another attempt.
        /// </summary>
        public void Clear()
        {
            Entry1.Text = "";
            Pass1.Text = "";
            Pass2.Text = "";
        }
        async void Handle_Clicked(object sender, System.EventArgs e)
        {
            UserChange user;
            if (string.IsNullOrEmpty(Entry1.Text) ||
                string.IsNullOrEmpty(Pass1.Text) ||
                string.IsNullOrEmpty(Pass2.Text))
            {
                await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("SettingIssueInputError"), Localization.Translate.Value("OK"), Localization.Translate.Value("Cancel"));
                return;
            }
            #region ID Check
            var target = Entry1.Text;

            // The ID must contain only ASCII letters and digits, with a trimmed length of 4 to 20;
            // for example "ab12" passes, while "ab1" fails with the ID error.
            Regex regex = new Regex("^[0-9a-zA-Z]+$");
            var f = regex.IsMatch(target);

            if(!f || Entry1.Text.Trim().Length < 4 || Entry1.Text.Trim().Length > 20)
            {
                await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("ChangeIssueIDError"), Localization.Translate.Value("OK"), Localization.Translate.Value("Cancel"));
                return;
            }
            #endregion

            #region Pass1 Check
            target = Pass1.Text;

            regex = new Regex("^[0-9a-zA-Z]+$");
            f = regex.IsMatch(target);

            // The password uses the same character rule with a trimmed length of 6 to 20; for
            // example "abc12" has 5 characters and fails.
            if (!f || Pass1.Text.Trim().Length < 6 || Pass1.Text.Trim().Length > 20)
            {
                await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("ChangeIssuePassError"), Localization.Translate.Value("OK"), Localization.Translate.Value("Cancel"));
                return;
            }
            #endregion

            #region Pass2 Check
            target = Pass2.Text;

            regex = new Regex("^[0-9a-zA-Z]+$");
            f = regex.IsMatch(target);

            // The confirmation is checked against the same rules on its own, so a bad confirmation
            // gets its own message before the two fields are compared.
            if (!f || Pass2.Text.Trim().Length < 6 || Pass2.Text.Trim().Length > 20)
            {
                await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("ChangeIssuePassConfError"), Localization.Translate.Value("OK"), Localization.Translate.Value("Cancel"));
                return;
            }
            #endregion

            #region Match Check
            // Only runs once both fields are individually valid; the trimmed values are compared.
            if (Pass1.Text.Trim() != Pass2.Text.Trim())
            {
                await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("ChangeUnMatchPassError"), Localization.Translate.Value("OK"), Localization.Translate.Value("Cancel"));
                return;
            }
            #endregion
            // With both accept and cancel buttons, the alert returns true only for OK; Cancel ends
            // the handler without sending anything.
            var result = await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("SettingIssueExecuteQuestion"), Localization.Translate.Value("OK"), Localization.Translate.Value("Cancel"));
            if (result)
            {
                Device.BeginInvokeOnMainThread(() =>
                {

                });
                // Supplies the level and point values sent with the request; if there is no item,
                // the handler stops without showing any message.
                var Item = Controller.GetItem();

                if (Item == null)
                {
                    return;
                }

                // The new ID and both passwords are sent exactly as typed, not trimmed, along with
                // the stored user ID.
                var Result = await WebRequest.PostAsync(WebRequest.GetUrl("changedevice/issue", false), new Dictionary<string, string> { { "id", UserSettings.USER_ID }, { "level", Item.Level.ToString() }, { "point", Item.Point.ToString() }, { "change_id", Entry1.Text }, { "change_pass", Pass1.Text }, { "confirm_pass", Pass2.Text } });
                // The request counts as successful only when the response deserializes into a
                // UserChange.
                if (WebRequest.DeserializeObject(Result, out user))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // This alert is not awaited, so Owner.ChangeIssue runs while the message
                        // is still on screen.
                        Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("SettingIssueExecutingCompleted"), Localization.Translate.Value("OK"));
                        Owner.ChangeIssue(user);
                    });
                }
                else if (Result.Equals("10"))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("SettingIssueExecutingFailure10"), Localization.Translate.Value("OK"));
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"), Localization.Translate.Value("SettingIssueExecutingFailure"), Localization.Translate.Value("OK"));
                    });
                }
            }
        }
    }
}
