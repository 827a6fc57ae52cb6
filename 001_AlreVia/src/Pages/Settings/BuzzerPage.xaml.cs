/*
 * Settings screen that loads three stored e-mail recipient slots from DbBuzzer into the Address1–3
 * cells, shows the saved sender name, voice type and location toggle, and writes each change back
 * through UserSettings. Tapping a slot runs StartEdit, which takes an address from the device
 * address book or from AddressDirectPage and passes it to UpdateDB; deleting a slot asks for
 * confirmation first. Each slot cell's AutomationId is parsed as the integer id of its database
 * row, and the constructor, UpdateDB and the lookups all rely on that. Two test taps open the
 * buzzer and repel pages modally.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AlreVia.Localization;
using AlreVia.Pages.Buzzer;
using AlreVia.Pages.Repel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlreVia.Config;
using AlreVia.Service;

namespace AlreVia.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuzzerPage : BaseContentPage
    {
        /// <summary>
        /// Counts size changes so that Handle_SizeChanged runs for exactly two events and then
        /// unsubscribes.
        /// </summary>
        bool IsFirstChanged = false;

        public BuzzerPage()
        {
            InitializeComponent();
            // Init runs before the BindingContext is set, so each cell is prepared before its
            // stored address is bound.
            Address1.Init();
            Address2.Init();
            Address3.Init();
            using (var db = new DbBuzzer())
            {
                // AutomationId must hold an integer string, or int.Parse throws here; a slot with
                // no stored row is expected to bind null and show as empty.
                Address1.BindingContext = db.GetIdByItems(int.Parse(Address1.AutomationId));
                Address2.BindingContext = db.GetIdByItems(int.Parse(Address2.AutomationId));
                Address3.BindingContext = db.GetIdByItems(int.Parse(Address3.AutomationId));
            }
            BuzzerLocation.On = UserSettings.BUZZER_SEND_LOCATION;
            SetBuzzerSoundType();
            SetBuzzerName();
            Body.SizeChanged += Handle_SizeChanged;
        }

        /// <summary>
        /// Each call pins Body to its current measured height and top alignment so later content
        /// changes do not resize it. The first event only sets the flag, and the second also
        /// detaches the handler, so the height is fixed twice in total.
        /// </summary>
        void Handle_SizeChanged(object sender, EventArgs e)
        {
            var v = sender as View;
            v.HeightRequest = v.Height;
            v.VerticalOptions = LayoutOptions.Start;
            if (!IsFirstChanged)
            {
                IsFirstChanged = true;
                return;
            }
            Body.SizeChanged -= Handle_SizeChanged;
        }

        void SetBuzzerSoundType()
        {
            // Setting value 0 shows the first voice label, and any other value shows the second.
            BuzzerSoundTypeLabel.Text = UserSettings.MOLESTER_SOUND_TYPE == 0 ? "女性ボイス" : "男性ボイス";
        }

        void SetBuzzerName()
        {
            var name = UserSettings.BUZZER_SEND_NAME;
            // Marshalled to the UI thread because this method is also called from a ContinueWith
            // continuation, which by default runs on a thread-pool thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!string.IsNullOrEmpty(name))
                {
                    BuzzerName.Text = name;
                    BuzzerName.TextColor = Color.Black;
                }
                else
                {
                    // An empty or null stored name shows the localized placeholder in gray
                    // instead.
                    BuzzerName.Text = Translate.Value("SenderName");
                    BuzzerName.TextColor = Color.Gray;
                }
            });
        }

        void Handle_Tapped(object sender, EventArgs e)
        {
            var cell = sender as ViewCell;
            if (cell != null)
            {
                StartEdit(cell);
            }
        }

        async void Handle_tapped_ChangeRepelSound(object sender, EventArgs e)
        {
            var ansText =
                await DisplayActionSheet("音声の種類を選択してください。", Translate.Value("Close"), null, new string[] {"女性ボイス", "男性ボイス"});
            // A dismissed sheet returns null or the close label, and both leave the setting
            // untouched.
            if (string.IsNullOrEmpty(ansText) || ansText.Equals(Translate.Value("Close")))
            {
                return;
            }
            if (ansText.Equals("女性ボイス"))
            {
                // 女性ボイス
                if (UserSettings.MOLESTER_SOUND_TYPE != 0)
                {
                    UserSettings.ChangeRepelSoundType(0);
                    SetBuzzerSoundType();
                }
            }
            else
            {
                // 男性ボイス
                if (UserSettings.MOLESTER_SOUND_TYPE != 1)
                {
                    UserSettings.ChangeRepelSoundType(1);
                    SetBuzzerSoundType();
                }
            }
        }

        void Handle_Tapped_BuzzerTest(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new DialogNavigationPage(new AlreVia.Pages.Buzzer.BuzzerPage(true), "ic_navibar_close_wh"), false);
        }

        void Handle_Tapped_RepelTest(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new DialogNavigationPage(new RepelPage(true), "ic_navibar_close_wh"), false);
        }

        async void Handle_Tapped_BuzzerName(object sender, EventArgs e)
        {
            // A continuation reads the dialog result after Show completes; any result not marked
            // canceled is saved, even empty text, which SetBuzzerName then shows as the gray
            // placeholder.
            await DependencyService.Get<IEntryAlert>().Show(Translate.Value("PleaseInput"), Translate.Value("InputMessageSenderName"), UserSettings.BUZZER_SEND_NAME, Translate.Value("SampleName"), Translate.Value("Register"), Translate.Value("Cancel"))
                                                         .ContinueWith(arg =>
                {
                    if (!arg.Result.IsCanceled /* 登録 */)
                    {
                        UserSettings.ChangeBuzzerName(arg.Result.Text);
                        SetBuzzerName();
                    }
                });
        }

        void Handle_OnChanged_BuzzerLocation(object sender, ToggledEventArgs e)
        {
            // Reads the switch's current state rather than the event args and stores it directly.
            UserSettings.ChangeBuzzerLocation(BuzzerLocation.On);
        }

        async void Handle_DeleteClicked(object sender, EventArgs e)
        {
            var cell = sender as ViewCell;
            // A cell with no bound MailAddress is an empty slot, so there is nothing to delete.
            var item = cell.BindingContext as MailAddress;
            if (item == null)
            {
                return;
            }
            await DisplayAlert(Translate.Value("AppName"), Translate.Value("QuestionDeleteEmailAddress"), Translate.Value("OK"), Translate.Value("Cancel"))
                                     .ContinueWith(arg =>
                {
                    if (arg.Result)
                    {
                        using (var db = new DbBuzzer())
                        {
                            // The row is removed by the bound item's Id before the cell is
                            // cleared, so the cell becomes empty only after the delete has run.
                            db.Delete(item.Id);
                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Clearing the context on the UI thread marks the slot empty, which
                            // UpdateDB later reads as its null check.
                            cell.BindingContext = null;
                        });
                    }
                });
        }

        async void StartEdit(ViewCell cell)
        {
            var ansText = await DisplayActionSheet(Translate.Value("SelectInputTypeEmailAddress"), Translate.Value("Close"), null, new string[] {Translate.Value("InputTypeAddressBookEmailAddress"), Translate.Value("InputTypeDirectInputEmailAddress")});
            if (string.IsNullOrEmpty(ansText) || ansText.Equals(Translate.Value("Close")))
            {
                return;
            }
            if (ansText.Equals(Translate.Value("InputTypeAddressBookEmailAddress")))
            {
                var pickup = new AddressPickup();
                pickup.OnSelected += async (object sender, AddressPickup.AddressInfoEventArgs e) =>
                {
                    MailAddress newItem = null;
                    // アドレス帳
                    if (e.AddressInfo.Email.Count <= 0)
                    {
                        await DisplayAlert(Translate.Value("AppName"), Translate.Value("CheckNGListEmailAddress"), Translate.Value("OK"));
                        return;
                    }
                    if (e.AddressInfo.Email.Count > 1)
                    {
                        // Contacts with several addresses let the user pick one, and the address
                        // strings themselves are the sheet's buttons.
                        var ansText2 = await DisplayActionSheet(Translate.Value("ChoseEmailAddress"), Translate.Value("Close"), null, e.AddressInfo.Email.Select(t => t).ToArray());
                        if (string.IsNullOrEmpty(ansText2))
                        {
                            return;
                        }
                        if (!ansText2.Equals(Translate.Value("Close")))
                        {
                            // Takes the first address, in list order, whose text contains the
                            // chosen string, together with the contact name.
                            newItem = e.AddressInfo.Email.Where(t => t.Contains(ansText2)).Select(t => new MailAddress
                                                               {
                                                                   FamilyName = e.AddressInfo.Name,
                                                                   Digits = t,
                                                               }).FirstOrDefault();
                        }
                    }
                    else
                    {
                        newItem = new MailAddress
                            {
                                FamilyName = e.AddressInfo.Name,
                                Digits = e.AddressInfo.Email[0],
                            };
                    }
                    // newItem stays null when the user closed the picker, so nothing is saved.
                    if (newItem != null)
                    {
                        UpdateDB(newItem, cell);
                    }
                };
                // The picker opens only after the address-book permission request succeeds.
                if (await DependencyService.Get<IAddressBook>().Request())
                {
                    DependencyService.Get<IAddressBook>().Get(pickup);
                }
            }
            else if (ansText.Equals(Translate.Value("InputTypeDirectInputEmailAddress")))
            {
                var item = cell.BindingContext as MailAddress;
                // An empty slot opens the page with id 0 and empty strings, and a filled slot
                // pre-fills its current values.
                var page = new AddressDirectPage(item == null ? 0 : item.Id, item == null ? "" : item.FamilyName, item == null ? "" : item.Digits);
                page.ChoseAddress += (obj, ae) =>
                {
                    var newItem2 = new MailAddress
                        {
                            FamilyName = ae.AddressInfo.Name,
                            Digits = ae.AddressInfo.Email[0],
                        };
                    UpdateDB(newItem2, cell);
                };
                await Navigation.PushModalAsync(page, false);
            }
        }

        void UpdateDB(MailAddress newItem, ViewCell cell)
        {
            // The slot's id comes from the cell's AutomationId rather than the picked item, so
            // each cell always maps to the same row.
            newItem.Id = int.Parse(cell.AutomationId);
            using (var db = new DbBuzzer())
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The second argument is computed before BindingContext is replaced, so it
                    // reports whether the slot was empty before this save.
                    db.SaveItem(newItem, cell.BindingContext == null);
                    cell.BindingContext = newItem;
                });
            }
        }

        protected override async Task<bool> LoadingAsync()
        {
            // Completes immediately without loading anything and reports success.
            await Task.Delay(0);
            return true;
        }
    }
}
