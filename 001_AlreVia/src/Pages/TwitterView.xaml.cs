/*
 * Shows tweets in a Xamarin.Forms list, loading them from JSON files fetched by URL. An index file
 * supplies the page count, and each later load reads one page file, counting downward.
 * Pull-to-refresh clears the list and starts again from the index. Reaching the last row appends
 * the next page. A one-slot semaphore keeps a refresh and a page load from running at the same
 * time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlreVia.Http;
using AlreVia.Items;
using FFImageLoading.Forms;

namespace AlreVia.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TwitterView : ListView {
        private Page Owner { get; set; }
        private string TwitterTypeName { get; set; }
        private ObservableCollection<TweetsCellItem> List = new ObservableCollection<TweetsCellItem>();
        private bool IsEnding;
        /// <summary>
        /// Allows one holder at a time. Refresh waits for it, and the scroll-triggered load skips
        /// if another load holds it.
        /// </summary>
        private readonly SemaphoreSlim LoadLock = new SemaphoreSlim(1, 1);
        public int MaxListCount = 1000;
        /// <summary>
        /// Page cursor: int.MinValue means the index has not been read yet, and a value below zero
        /// means no files remain.
        /// </summary>
        private int FileNumber { get; set; }
        public TwitterView() {
            InitializeComponent();
        }
        public TwitterView(Page owner, string twitterTypeName) {
            InitializeComponent();
            Owner = owner;
            TwitterTypeName = twitterTypeName;
            FileNumber = int.MinValue;
            ItemsSource = List;
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e) {
            // Clearing the selection after each tap leaves no row highlighted.
            SelectedItem = null;
        }
        private async void OnRefreshing(object sender, EventArgs e) {
            // Waiting first means an in-flight page load finishes before the list is cleared, so
            // its items cannot mix into the fresh list.
            await LoadLock.WaitAsync();
            List.Clear();
            FileNumber = int.MinValue;
            IsEnding = false;
            try { await LoadingAsync(); } finally { LoadLock.Release(); }
            var TopItem = ItemsSource.Cast<object>().FirstOrDefault();

            IsRefreshing = false;
            if (TopItem != null) {
                ScrollTo(TopItem, ScrollToPosition.Start, false);
            }
        }
        private async void LoadingIndicator(object sender, ItemVisibilityEventArgs e) {
            // Wait(0) takes the lock only if it is free, so repeated appearances of the last row
            // start at most one load.
            if (List.Last() == (e.Item as TweetsCellItem) && !IsEnding && LoadLock.Wait(0)) {
                Stack.IsVisible = true;
                await Task.Delay(300);
                try { await LoadingAsync(); } finally { LoadLock.Release(); }
                Stack.IsVisible = false;
            }
        }
        public async Task<bool> LoadingAsync() {
            if (FileNumber == int.MinValue) {
                if (!WebRequest.DeserializeObject(
                    await WebRequest.GetAsync(WebRequest.GetUrl($"{TwitterTypeName}/index.json", false)), out TweetsIndex tweetsIndex)) {
                    return false;
                }
                FileNumber = tweetsIndex.TweetCount / tweetsIndex.TweetsPerPage;
                List.Clear();
                if (!(await LoadingAsync())) {
                    return false;
                }
            } else if (FileNumber < 0) {
                // A negative cursor means file 0 has been read, so further loads stop.
                IsEnding = true;
                return true;
            }
            // The number is zero-padded to six digits and split into three path parts, for example
            // 25 becomes 00/00/25.json.
            string padNum = FileNumber.ToString().PadLeft(6, '0');
            string num1 = padNum.Substring(0, 2);
            string num2 = padNum.Substring(2, 2);
            string num3 = padNum.Substring(4, 2);

            if (!WebRequest.DeserializeObject(await WebRequest.GetAsync(WebRequest.GetUrl($"{TwitterTypeName}/{num1}/{num2}/{num3}.json", false)), out List<TweetsItem> tweetsList)) {
                return false;
            }
            // The loop walks each file from its last entry to its first, so items are appended in
            // reverse file order.
            for (int i = tweetsList.Count() - 1; 0 <= i; i--) {
                // For a retweet, the original tweet's content is shown.
                var t = tweetsList[i].RetweetedStatus == null ? tweetsList[i] : tweetsList[i].RetweetedStatus;
                var item = new TweetsCellItem() {
                    Id = t.Id,
                    StatusId = t.IdStr,
                    Text = t.Text,
                    User = t.User.Name,
                    UserIcon = ImageSource.FromUri(new Uri(t.User.ProfileImageUrlHttps.Replace("_normal", "_bigger"))),
                    CreatedAt = Functions.GetPassageTime(t.CreatedAt),
                };
                if (t.ExtendedEntities != null && t.ExtendedEntities.Media != null && t.ExtendedEntities.Media.Count() > 0) {
                    for (int j = 0; j < t.ExtendedEntities.Media.Count; j++) {
                        item.Images.Add(t.ExtendedEntities.Media[j].MediaUrlHttps);
                    }
                }
                if (t.ExtendedTweets != null && t.ExtendedTweets.ExtendedEntities != null && t.ExtendedTweets.ExtendedEntities.Media != null && t.ExtendedTweets.ExtendedEntities.Media.Count() > 0) {
                    for (int j = 0; j < t.ExtendedTweets.ExtendedEntities.Media.Count; j++) {
                        item.Images.Add(t.ExtendedTweets.ExtendedEntities.Media[j].MediaUrlHttps);
                    }
                }
                // Removes URLs, including one directly preceded by "s", from the displayed text.
                item.Text = Regex.Replace(item.Text, "s?https?://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+", "");
                List.Add(item);
            }
            // Once the list holds more than MaxListCount items, scrolling stops triggering loads
            // until a refresh.
            IsEnding = List.Count() > MaxListCount;
            FileNumber--;
            return true;
        }
        
    }
}
