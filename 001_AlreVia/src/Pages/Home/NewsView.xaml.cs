/*
 * Shows a rotating news ticker. The constructors turn either a ready list or up to four optional
 * sources into NewsItems and pass them to Init, which starts an endless slide-in, pause, slide-out
 * loop on the main thread. Each cycle, Animate binds the next item through UpdateItem, which also
 * records it in CurrentItem. A tap is handled by Handle_NewsClicked, which opens the page or link
 * that matches that item's Tag. The loop runs until StopNews cancels the token created in Init.
 */
using AlreVia.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlreVia.IncoPoint;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using Frame = Xamarin.Forms.Frame;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace AlreVia.Pages.Home
{
    /// <summary>
    /// Interaction logic for NewsView.xaml
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsView : Views.ClickableView
    {
        /// <summary>
        /// 停止するアクション
        /// </summary>
        public Action StopNews;

        /// <summary>
        /// 現在のアイテム
        /// </summary>
        private NewsItems CurrentItem;

        /// <summary>
        /// ホームページ
        /// </summary>
        private HomePage HomePage;

        /// <summary>
        /// トップビュー
        /// </summary>
        private TopView TopView;

        /// <summary>
        /// Only loads the XAML; no Init runs, so there is no animation, StopNews stays null, and
        /// HomePage and TopView are unset.
        /// </summary>
        public NewsView()
        {
            InitializeComponent();
        }

        public NewsView(List<NewsItems> items, HomePage page, TopView view)
        {
            InitializeComponent();

            // HomePage and TopView are set before Init because the click handler relies on them.
            HomePage = page;
            TopView = view;

            Init(items);
        }


        public NewsView(HomePage page, TopView view, AnnounceItems announce, IncidentMailItem mail, IncidentMailItem apoden, TweetsCellItem tweet)
        {
            InitializeComponent();

            HomePage = page;
            TopView = view;

            // Items are added in a fixed order (announcement, mail, apoden, tweet), and null
            // sources are skipped, so the list holds zero to four entries.
            List<NewsItems> items = new List<NewsItems>();

            if (announce != null)
            {
                items.Add(
                    new NewsItems(announce.Name,
                    "ic_home_newinfo",
                    Color.FromHex("#ff502f"),
                    tag: announce)
                );
            }

            if (mail != null)
            {
                items.Add(
                    new NewsItems(mail.Body,
                    "ic_home_mail",
                    Color.Black,
                    tag: mail)
                );
            }

            if (apoden != null)
            {
                items.Add(
                    new NewsItems(apoden.Body,
                    "ic_settings_telephone",
                    Color.Transparent,
                    tag: apoden)
                );
            }

            if (tweet != null)
            {
                items.Add(
                    new NewsItems(tweet.Text,
                    string.Empty,
                    Color.FromHex("#1DA1F2"),
                    tag: tweet)
                );
            }

            Init(items);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init(List<NewsItems> items)
        {
            // For null or empty input, a single placeholder message is bound and the view is moved
            // to its rest position; no token is created and StopNews is left unassigned.
            if (items == null || items.Count == 0)
            {
                BindingContext = new NewsItems
                {
                    Message = "配信中のお知らせはありません"
                };
                this.TranslateTo(0, 0);
                return;
            }

            // Each view gets one token source, and its token is shared by every cycle of the
            // animation loop.
            var ctSource = new CancellationTokenSource();

            StopNews = CreateStopNews(ctSource);

            var ct = ctSource.Token;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Animate(items, 0, ct);
            });
        }

        /// <summary>
        /// アニメーションを再生する
        /// </summary>
        private async Task Animate(List<NewsItems> announceItems, int index, CancellationToken ct)
        {
            // Cancellation is checked only at the start of a cycle, so a stop request lets the
            // running cycle finish before the content is cleared.
            if (ct.IsCancellationRequested)
            {
                BindingContext = null;
                return;
            }

            //標準の高さに設定する
            double height = Parent is Xamarin.Forms.View ? (Parent as Xamarin.Forms.View).Height : 0;
            // When the parent is not a View, height is 0 and every translation leaves the view in
            // place, so items just swap without movement.
            await this.TranslateTo(0, -height);

            // The index wraps around: with three items, index 3 becomes 0, so the list repeats
            // endlessly.
            var currentIndex = index <= announceItems.Count() - 1 ? index : 0;
            var item = announceItems[currentIndex];

            //個々の中身を設定する
            UpdateItem(item);

            // The item springs in over 500 ms and stays for 3 s, then slides down by the parent
            // height before the next item comes in from above.
            await this.TranslateTo(0, 0, 500, Easing.SpringOut);

            await Task.Delay(3000);

            await this.TranslateTo(0, height, 500, Easing.SpringIn);

            // Each cycle awaits the next one, so the chain ends only through cancellation.
            await Animate(announceItems, currentIndex + 1, ct);
        }

        /// <summary>
        /// コンテンツを更新する
        /// </summary>
        private void UpdateItem(NewsItems item)
        {
            BindingContext = CurrentItem = item;
        }

        /// <summary>
        /// アニメーション停止アクションを発行する
        /// </summary>
        private Action CreateStopNews(CancellationTokenSource ctSource)
        {
            return new Action(() =>
            {
                // Cancels the loop's token first, then releases the source.
                ctSource?.Cancel();

                ctSource?.Dispose();
            });
        }

        private void Handle_NewsClicked(object sender, System.EventArgs e)
        {
            if (!App.Processing.RunPossible())
                return;

            if (CurrentItem == null)
                return;

            // The branch is chosen by the runtime type of Tag. Apoden items also carry an
            // IncidentMailItem, so they take the mail branch and open the themed map page. An item
            // whose Tag matches no branch does nothing on tap.
            if (CurrentItem != null)
            {
                if (CurrentItem.Tag is AnnounceItems)
                {
                    HomePage.PushAnnounce(CurrentItem.Tag as AnnounceItems);
                }
                else if (CurrentItem.Tag is IncidentMailItem)
                {
                    var mail = CurrentItem.Tag as IncidentMailItem;

                    Controller.PointUp("Mail", 1, false);

                    HomePage.NaviPagePushed(new Push.PushMapPage("map", mail.Name, mail.Body, mail.Id)
                    {
                        BarBackgroundColor = TopView.ThemeColor,
                        BarTextColor = TopView.ForeColor
                    }, App.Animation);
                }
                else if (CurrentItem.Tag is TweetsCellItem)
                {
                    var tag = CurrentItem.Tag as TweetsCellItem;

                    // Opens the tweet's LinkUrl with the platform launcher.
                    Launcher.OpenAsync(new Uri(tag.LinkUrl));
                }
            }
        }
    }
}
