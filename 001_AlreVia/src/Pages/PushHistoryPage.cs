/*
 * Shows the push notification history. LoadingAsync merges two sources into the local history
 * database, skipping any Id already stored: messages saved as a string under Constants.SAVE_KEY,
 * and the delivered notifications reported by the platform service. It then binds the stored
 * SendType 0 items, newest SendAt first, to MemberList. Pull-to-refresh reruns the load, the
 * delete button removes the listed items from the database, and tapping a row opens a map page or
 * a browser depending on its MessageType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PushHistoryPage : BaseContentPage
    {
        /// <summary>
        /// Holds the list last bound to MemberList, and Handle_Clicked_Delete deletes from it, so
        /// it reflects the latest load rather than the database.
        /// </summary>
        List<SendMessage> SendMessageList = new List<SendMessage>();

        //***********************************
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PushHistoryPage()
        {
            //  初期化
            InitializeComponent();

            // The indicator is cleared even when loading fails. A false result replaces the page
            // with LoadingError.
            MemberList.RefreshCommand = new Command(async () =>
            {
                if (!await LoadingAsync())
                    Content = LoadingError;

                MemberList.IsRefreshing = false;
            });

            // The Loading placeholder stays until LoadingAsync sets Content to MemberList.
            Content = Loading;
        }


        //***********************************
        /// <summary>
        /// データ読込
        /// </summary>
        protected async override Task<bool> LoadingAsync()
        {
            // Returns true without loading, so the refresh command does not switch to LoadingError
            // in this case.
            if (!App.Processing.RunPossible()) return true;

            Device.BeginInvokeOnMainThread(() => { MemberList.IsRefreshing = true; });
            await Task.Delay(200);

            var sendMessages = DependencyService.Get<Service.IDeliveredNotifications>().Get();
            List<SendMessage> tempMessages;

            // 表示中に受信したプッシュ保存分を変換
            var service = DependencyService.Get<Service.IPushExtention>();
            // tempMessages can come back null, which the null check below handles.
            Functions.DeserializeObject(service.GetString(Constants.SAVE_KEY), out tempMessages);

            var messages = new List<SendMessage>();
            using(var FenriniaDB = new DBPushFenriniaHistory())
            {
                var appearCount = 0;

                // 表示中に受信したプッシュ保存分を変換
                if(tempMessages != null && tempMessages.Count > 0)
                {
                    // The saved string is cleared after this loop whether or not any entries were
                    // merged.
                    foreach(var tempMessage in tempMessages)
                    {
                        // Only unknown Ids are saved, so repeated loads don't duplicate rows. For
                        // example, if saved Ids are 5 and 7 and 5 is already stored, only 7 is
                        // added.
                        if(FenriniaDB.GetIdByItems(tempMessage.Id) == null)
                        {
                            FenriniaDB.SaveItem(tempMessage, true);
                            appearCount++;
                        }
                    }
                }
                // 変換後保存ファイルを削除
                service.SetString(Constants.SAVE_KEY, "");

                // 受信したプッシュ保存分を変換して、ローカルDBの通知リストを更新する
                if(sendMessages != null && sendMessages.Count > 0)
                {
                    foreach(var sendMessage in sendMessages)
                    {
                        if(FenriniaDB.GetIdByItems(sendMessage.Id) == null)
                        {
                            FenriniaDB.SaveItem(sendMessage, true);
                            appearCount++;
                        }
                    }
                }
                // A null result from GetItems becomes an empty list, so the filter below never
                // sees null.
                var sendItems = FenriniaDB.GetItems()?.ToList();
                if(sendItems == null)
                    sendItems = new List<SendMessage>();
                // Only SendType 0 entries are shown, ordered by descending SendAt.
                messages = sendItems.Where(x => x.SendType == 0).OrderByDescending(x => x.SendAt).ToList();
            }
            Device.BeginInvokeOnMainThread(() => {
                MemberList.IsRefreshing = false;
                // The source is cleared before the new list is assigned, so the new list replaces
                // the old binding.
                MemberList.ItemsSource = null;
                MemberList.ItemsSource = SendMessageList = messages.OrderByDescending(x => x.SendAt).ToList();

                HistoryDeleteButton.Text = "履歴削除";
                // The footer appears only for an empty list, and the delete button only when there
                // are rows.
                ListFooter.IsVisible = SendMessageList.Count() == 0;
                HistoryDeleteButton.IsVisible = !ListFooter.IsVisible;
                MemberList.IsVisible = true;
                Content = MemberList;
            });

            return true;
        }


        //***********************************
        /// <summary>
        /// 履歴削除
        /// </summary>
        async void Handle_Clicked_Delete(object sender, EventArgs e)
        {
            var question = Localization.Translate.Value("DeletePushHistory_0");
            // answer is true only when the OK button is chosen.
            var answer = await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("Confirm"), question, Localization.Translate.Value("OK"), Localization.Translate.Value("Cancel"));
            if (answer)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    using (var FenriniaDB = new DBPushFenriniaHistory())
                    {
                        // Only the currently listed SendType 0 messages are deleted, one Id at a
                        // time.
                        var sendMessages = SendMessageList.Where(x => x.SendType == 0).OrderByDescending(x => x.SendAt).ToList();
                        foreach (var sendMessage in sendMessages)
                        {
                            FenriniaDB.Delete(sendMessage.Id);
                            
                        }
                    }
                    MemberList.IsRefreshing = false;
                    // Empties the view without reloading from the database.
                    MemberList.ItemsSource = null;
                    return;
                });
            }
        }

        //***********************************
        /// <summary>
        /// ListViewの各アイテムが選択されたときの処理
        /// </summary>
        private void MemberList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tapped item that is not a SendMessage gives null and is ignored.
            var sendMessage = e.Item as SendMessage;
            // Clearing the selection lets the same row be tapped again.
            MemberList.SelectedItem = null;

            if (sendMessage != null)
            {
                BaseContentPage page = null;
                switch (sendMessage.MessageType)
                {
                    case "map":
                    case "incident":
                        // SendId must be numeric, because Int32.Parse throws on any other text.
                        page = new Push.PushMapPage(sendMessage.MessageType, sendMessage.Message,"", Int32.Parse(sendMessage.SendId));
                        break;
                    case "news":
                        // News opens the notice URL in the browser. page stays null, so no
                        // navigation follows.
                        Browser.OpenAsync(Http.WebRequest.GetActionUrl("/alrevia/notice/" + sendMessage.SendId, false));
                        break;

                    //Geofence表示タイプ
                    
                    case "geofence":
                        // Geofence messages do nothing when tapped.
                        break;

                }
                // Navigation happens only for the map and incident types, which set page.
                if (page != null) Navigation.PushAsync(page, App.Animation);
            }
        }
    }
}
