/*
 * Shows push history messages from a local database, filtered by a segment control into all,
 * received or sent, each sorted newest first. The constructor wires pull-to-refresh, subscribes to
 * App.ChangeSendPush and queues a first load, and all of these reach RefreshHisyory.
 * RefreshHisyory reloads SendMessageList, marks unread received messages as displayed, clears
 * badges, then reapplies the current segment. Deleting removes the rows bound to the list at that
 * moment and then reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FenriniaHistoryView : BaseContentView
    {
        /// <summary>
        /// 送信履歴一覧
        /// </summary>
        List<Items.SendMessage> SendMessageList = new List<Items.SendMessage>();

        public FenriniaHistoryView(FenriniaPage fenriniaPage)
        {
            InitializeComponent();

            // RefreshHisyory already clears IsRefreshing at its end, so the second clear here
            // repeats it.
            MemberList.RefreshCommand = new Command(() =>
            {
                RefreshHisyory();
                MemberList.IsRefreshing = false;
            });

			// Any send or receive notification reloads the list through Refresh.
			App.ChangeSendPush += async (sender, e) =>
			{
                await Refresh();
			};

			// The first load starts on a pool thread, but Refresh only posts RefreshHisyory to the
			// main thread, so the UI is touched there.
			Task.Run(async () =>
            {
                return await Refresh();
            });
        }

        void Segment_ValueChanged(object sender, Views.SegmentSelectEventArgs e)
        {
            // Index 0 shows all, 1 only rows with SenderIsMe equal to MySendMessage.NO, and 2 only
            // rows with SenderIsMe == 1. Any other value leaves ItemsSource and the button text
            // unchanged.
            switch (e.NewValue)
            {
                case 0:
                    MemberList.ItemsSource = SendMessageList?.OrderByDescending(x => x.SendAt).ToList();
                    HistoryDeleteButton.Text = "履歴全削除";
                    break;
                case 1:
                    MemberList.ItemsSource = SendMessageList?.Where(x => x.SenderIsMe == Items.MySendMessage.NO).OrderByDescending(x => x.SendAt).ToList();
                    HistoryDeleteButton.Text = "受信履歴全削除";
                    break;
                case 2:
                    MemberList.ItemsSource = SendMessageList?.Where(x => x.SenderIsMe == 1).OrderByDescending(x => x.SendAt).ToList();
                    HistoryDeleteButton.Text = "送信履歴全削除";
                    break;
            }
        }

        // 初回表示と送受信時の再読込（画面更新はメインスレッド）
        public override Task<bool> Refresh()
        {
            // This returns true at once, and the reload runs later, when the main thread picks it
            // up.
            Device.BeginInvokeOnMainThread(RefreshHisyory);
            return Task.FromResult(true);
        }

        // プッシュ履歴の更新
        public void RefreshHisyory()
        {
            MemberList.IsRefreshing = true;

            Functions.RefreshNotifications(false);

            using (var db = new LocalDatabase.DBPushFenriniaHistory())
            {
                var items = db.GetItems();

                var list = new List<Items.SendMessage>();

                if (items != null && items.Count() > 0) list = items.ToList();

                // Only items with SendType above zero are kept. A null or empty result becomes an
                // empty list, so SendMessageList is not null after this.
                SendMessageList = list?.Where(x => x.SendType > 0).OrderByDescending(x => x.SendAt).ToList();

                // 画面表示済みへ更新
                foreach (var sendMessage in SendMessageList)
                {
                    // Only received messages not yet displayed are written back, and sent ones
                    // stay untouched.
                    if (sendMessage.SenderIsMe == Items.MySendMessage.NO && !sendMessage.IsDisplayed)
                    {
                        sendMessage.IsDisplayed = true;
                        db.SaveItem(sendMessage, false);
                    }
				}
			}

			// バッジ消去
			App.OnRemoveFenriniaBadge();
            App.OnRemoveFenriniaHeaderBadge();
			DependencyService.Get<Service.IBadge>().RemoveBadge();

            // リスト表示
            Segment_ValueChanged(null, new Views.SegmentSelectEventArgs()
            {
                NewValue = Segment.SelectedSegment
            });

            // The footer is based on the whole list, not on the filtered segment, so an empty
            // segment can show no footer.
            ListFooter.IsVisible = SendMessageList.Count() == 0;

            MemberList.IsRefreshing = false;
        }


        /// <summary>
        /// プッシュ履歴の削除
        /// </summary>
        async void Handle_Clicked_Delete(object sender, System.EventArgs e)
        {
            // The key is built from the segment index, so segment 2 looks up DeletePushHistory_2.
            var message = Localization.Translate.Value($"DeletePushHistory_{this.Segment.SelectedSegment}");

            if (!await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("Confirm"), message, Localization.Translate.Value("OK"), Localization.Translate.Value("Cancel")))
            {
                return;
            }

            List<Items.SendMessage> items;

            // If ItemsSource is null or not a List, nothing is deleted.
            if (!(this.MemberList.ItemsSource is List<Items.SendMessage> list))
            {
                return;
            }

            items = list;

            Device.BeginInvokeOnMainThread(() => 
            { 
                using (var db = new LocalDatabase.DBPushFenriniaHistory())
                {
                    // Only the rows shown under the current segment are deleted, which matches the
                    // confirmation text.
                    foreach(var item in items)
                    {
                        db.Delete(item.Id);
                    }
                }

                // The reload runs in the same main-thread callback, right after the deletions.
                RefreshHisyory();
            });
        }

        void MemberList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var message = e.Item as Items.SendMessage;
            // Clearing the selection lets the same row be tapped again.
            MemberList.SelectedItem = null;
            if (message != null)
            {
                Navigation.PushAsync(new MembarMapPage(message, true));
            }
        }
    }
}
