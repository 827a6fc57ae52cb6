/*
 * Pages through tweets stored as numbered JSON files on the server and turns them into cells in
 * one growing list. The list is exposed by reference through GetItems. The first LoadingAsync call
 * reads the index file to work out the highest file number, then loads files counting down, one
 * per later call. When the number drops below zero, or the list grows past the cap, IsEnding is
 * set. A failed download or parse returns false and leaves the file number unchanged, so the next
 * call retries the same file.
 */
using AlreVia.Http;
using AlreVia.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlreVia.Pages
{
    // Tweetsの管理するクラス
    // ページ側では 呼び出しだけ
    public class TweetsUtil
    {
        /// <summary>
        /// Set once the files are used up or the list exceeds MaxListCount.
        /// </summary>
        private bool IsEnding;
        private const int MaxListCount = 1000;
        private string TweeterTypeName;

        // 管理用
        private int FileNumber { get; set; }
        
        // ライブラリを使用しやすくするために、TweetListの参照を返す
        public List<TweetsCellItem> GetItems() { return List; }
        private List<TweetsCellItem> List = new List<TweetsCellItem>();

        // topから始めるときに使用する 
        // 初期化に切り替えない限り、この値は固定
        const int TOP_START = int.MinValue;

        public TweetsUtil(string twitterTypeName)
        {
            FileNumber = TOP_START;
            TweeterTypeName = twitterTypeName;
        }

        public async Task<bool> LoadingAsync()
        {
            if (FileNumber == TOP_START)
            {
                // これから利用していくファイル数を取得する
                // Indexの読み込みを行う必要がある
                TweetsIndex ti;

                if (WebRequest.DeserializeObject(await WebRequest.GetAsync(WebRequest.GetUrl($"{TweeterTypeName}/index.json")), out ti))
                {
                    // 総ツイート数 / ファイル枚数
                    FileNumber = ti.TweetCount / ti.TweetsPerPage;
                    List.Clear();
                    // The nested call loads the first file and decrements FileNumber, so the code
                    // below then loads the next file down; the first call therefore adds two
                    // files.
                    if (!await LoadingAsync()) return false;
                } else {
                    return false;
                }

            } else if (FileNumber < 0) {
                // 終わりだよ
                IsEnding = true;
                return true;
            }

            // ここまでくれば、statusは入ったのを前提としておっけー
            // 初回以外は代入だけでうまく行くはずだよね

            string f = FileNumber.ToString().PadLeft(6, '0');
            string s1 = f.Substring(0, 2);
            string s2 = f.Substring(2, 2);
            string s3 = f.Substring(4, 2);

            List<TweetsItem> data;
            
            if(WebRequest.DeserializeObject(await WebRequest.GetAsync(WebRequest.GetUrl($"{TweeterTypeName}/{s1}/{s2}/{s3}.json")), out data))
            {
                // Walks the file from its last entry to its first, so the last tweet in each file
                // is added to the list first.
                for (int i = data.Count() - 1; 0 <= i; i--)
                {
                    // リツイートは別のクラスを参照して、入れすぎを防ごう
                    var t = (data[i].RetweetedStatus == null) ? data[i] : data[i].RetweetedStatus;
                    var cell = new TweetsCellItem();

                    cell.Id = t.Id;
                    cell.StatusId = t.IdStr;
                    cell.Text = t.Text;
                    cell.User = t.User.Name;
                    // Swaps the profile image URL's "_normal" size suffix for "_bigger" to get a
                    // larger icon.
                    cell.UserIcon = ImageSource.FromUri(new Uri((t.User.ProfileImageUrlHttps.Replace("_normal", "_bigger"))));

                    cell.CreatedAt = Functions.GetPassageTime(t.CreatedAt);

                    if (t.ExtendedEntities != null && t.ExtendedEntities.Media != null && t.ExtendedEntities.Media.Count() > 0)
                    {
                        for (int ti = 0; ti < t.ExtendedEntities.Media.Count; ti++)
                        {
                            cell.Images.Add(t.ExtendedEntities.Media[ti].MediaUrlHttps);
                        }
                    }

                    if (t.ExtendedTweets != null && t.ExtendedTweets.ExtendedEntities != null && t.ExtendedTweets.ExtendedEntities.Media != null && t.ExtendedTweets.ExtendedEntities.Media.Count() > 0)
                    {
                        for (int ti = 0; ti < t.ExtendedTweets.ExtendedEntities.Media.Count; ti++)
                        {
                            cell.Images.Add(t.ExtendedTweets.ExtendedEntities.Media[ti].MediaUrlHttps);
                        }
                    }

                    // Strips every http, https or shttp URL from the text, because the images are
                    // held separately in Images.
                    cell.Text = Regex.Replace(cell.Text, @"s?https?://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+", "");

                    List.Add(cell);
                }

                // Loading stops once the list holds more than 1000 cells, even if files remain.
                IsEnding = (List.Count() > MaxListCount);
                FileNumber--;
                return true;
            }
            return false;
        }
    }
}
