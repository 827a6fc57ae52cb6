/*
 * Row view for one member, whose delete button removes that member after the user confirms. The
 * removal goes first to the profile through App.Profiles.ChangeProfile. Only if that succeeds is
 * the local member database rewritten without the row and App.OnChangeProfile called. Either
 * outcome ends in an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using AlreVia.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberListCell : Grid
    {
        public MemberListCell()
        {
            InitializeComponent();
        }
        private async void Handle_Clicked_Delete(object sender, EventArgs e)
        {
            // The cell takes its member from BindingContext, so it works only when bound to a
            // MemberCall.
            MemberCall memberInfoItems = BindingContext as MemberCall;

            if (!await Application.Current.MainPage.DisplayAlert(Translate.Value("AppName"),
                string.Format(Translate.Value("MemberRemoveQuestion"), memberInfoItems.NickName), Translate.Value("OK"), Translate.Value("Cancel")))
                return;

            UserProfile profile = App.Profiles.CloneProfiles();
            List<string> members = new List<string>(profile.Members);
            // List.Remove drops only the first entry equal to this id.
            members.Remove(memberInfoItems.UserId);

            profile.Members = members.ToArray();
            if(await App.Profiles.ChangeProfile(profile))
            {
                using (DBFenriniaMember db = new DBFenriniaMember())
                {
                    List<MemberCall> items = db.GetItems().ToList();
                    MemberCall editItem = items.FirstOrDefault(x => x.UserId == memberInfoItems.UserId);
                    // If no local row has this id, the database and OnChangeProfile are skipped,
                    // but success is still shown.
                    if(editItem != null)
                    {
                        items.Remove(editItem);

                        // Delete() is called and the remaining rows are inserted again, so the
                        // stored list ends up as before minus this member.
                        db.Delete();
                        db.InsertAll(items);

                        App.OnChangeProfile();
                    }
                }
                await Application.Current.MainPage.DisplayAlert(Translate.Value("AppName"),
                    Translate.Value("UpdateMemberSuccess"), Translate.Value("OK"));
            }
            else
            {
                // On a failed ChangeProfile the local database is not touched.
                await Application.Current.MainPage.DisplayAlert(Translate.Value("AppName"),
                    Translate.Value("UpdateMemberFailed"), Translate.Value("OK"));
            }
        }
    }
}
