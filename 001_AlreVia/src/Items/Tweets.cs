using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlreVia.Items
{
    /// <summary>
    /// Display cell filled from the API models; it has no JSON mapping of its own.
    /// </summary>
    public class TweetsCellItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string StatusId { get; set; }
        public string User { get; set; }
        public ImageSource UserIcon { get; set; }
        /// <summary>
        /// The status link is the fixed account prefix plus StatusId. A null StatusId leaves just
        /// the prefix.
        /// </summary>
        public string LinkUrl { get => @"https://twitter.com/example_police/status/" + StatusId; }
        public List<string> Images { get; set; }
        /// <summary>
        /// Expects Images to be non-null. The constructor sets an empty list, and assigning null
        /// afterwards makes this getter throw.
        /// </summary>
        public bool ImageVisible { get => Images.Count > 0; }
        public string CreatedAt { get; set; }

        public TweetsCellItem()
        {
            // Starts empty so ImageVisible is false until images are added.
            Images = new List<string>();
        }
    }

    /// <summary>
    /// Paging data returned alongside the tweet list. LastTweetId is a string, like the tweet ids.
    /// </summary>
    public class TweetsIndex
    {
        /// <summary>
        /// 総件数
        /// </summary>
        [JsonProperty("tweetCount")]
        public int TweetCount { get; set; }

        /// <summary>
        /// 1ページあたりの件数
        /// </summary>
        [JsonProperty("tweetsPerPage")]
        public int TweetsPerPage { get; set; }

        /// <summary>
        /// 最新のツイートID
        /// </summary>
        [JsonProperty("last_tweet_id")]
        public string LastTweetId { get; set; }
    }

    /// <summary>
    /// ツイート情報
    /// </summary>
    public class TweetsItem
    {
        /// <summary>
        /// ツイートID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// ツイート言語
        /// </summary>
        [JsonProperty("lang")]
        public string Lang { get; set; }

        /// <summary>
        /// ツイート本文
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// ユーザー情報
        /// </summary>
        [JsonProperty("user")]
        public TweetsUser User { get; set; }

        /// <summary>
        /// ツイートIDString
        /// </summary>
        [JsonProperty("id_str")]
        public string IdStr { get; set; }

        /// <summary>
        /// ツイート発信者
        /// </summary>
        [JsonProperty("source")]
        public string Source { get; set; }

        /// <summary>
        /// ツイートに対して、自分がお気に入りにしているかどうか
        /// </summary>
        [JsonProperty("favorited")]
        public bool Favorited { get; set; }

        /// <summary>
        /// 自分のツイートがRTされているかどうか
        /// </summary>
        [JsonProperty("retweeted")]
        public bool Retweeted { get; set; }

        /// <summary>
        /// ツイートの140文字制限で丸められているかどうか
        /// </summary>
        [JsonProperty("truncated")]
        public bool Truncated { get; set; }

        /// <summary>
        /// RT元情報
        /// </summary>
        [JsonProperty("retweeted_status")]
        public TweetsItem RetweetedStatus { get; set; }

        /// <summary>
        /// 作成日時
        /// </summary>
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }

        /// <summary>
        /// 140文字おちてないかなツイート情報
        /// </summary>
        [JsonProperty("extended_tweet")]
        public ExtendedTweet ExtendedTweets { get; set; }

        /// <summary>
        /// Media attached to the tweet itself. It uses the same type as
        /// ExtendedTweet.ExtendedEntities, so either source can be read the same way.
        /// </summary>
        [JsonProperty("extended_entities")]
        public ExtendedEntities ExtendedEntities { get; set; }
    }

    /// <summary>
    /// 360字以上ツイート
    /// </summary>
    public class ExtendedTweet
    {
        /// <summary>
        /// The "entities" object inside extended_tweet is mapped onto ExtendedEntities, which makes
        /// its media list readable like the top-level one.
        /// </summary>
        [JsonProperty("entities")]
        public ExtendedEntities ExtendedEntities { get; set; }
    }

    /// <summary>
    /// エンティティ
    /// </summary>
    public class ExtendedEntities
    {
        /// <summary>
        /// Null when the JSON has no media key, so callers check before iterating.
        /// </summary>
        [JsonProperty("media")]
        public List<Media> Media { get; set; }
    }

    /// <summary>
    /// 画像情報
    /// </summary>
    public class Media
    {
        /// <summary>
        /// 画像ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// 画像URL
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// 画像タイプ
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 画像サイズ
        /// </summary>
        [JsonProperty("sizes")]
        public MediaSizes Sizes { get; set; }

        /// <summary>
        /// 画像URL
        /// </summary>
        [JsonProperty("media_url")]
        public string MediaUrl { get; set; }

        /// <summary>
        /// 画像URL
        /// </summary>
        [JsonProperty("display_url")]
        public string DisplayUrl { get; set; }

        /// <summary>
        /// 画像URL
        /// </summary>
        [JsonProperty("expanded_url")]
        public string ExpandedUrl { get; set; }

        /// <summary>
        /// 画像URL（https）
        /// </summary>
        [JsonProperty("media_url_https")]
        public string MediaUrlHttps { get; set; }
    }

    /// <summary>
    /// 画像サイズ
    /// </summary>
    public class MediaSizes
    {
        /// <summary>
        /// 大サイズ
        /// </summary>
        [JsonProperty("large")]
        public MediaSize Large { get; set; }

        /// <summary>
        /// 小サイズ
        /// </summary>
        [JsonProperty("small")]
        public MediaSize Small { get; set; }

        /// <summary>
        /// サムネイルサイズ
        /// </summary>
        [JsonProperty("thumb")]
        public MediaSize Thumb { get; set; }

        /// <summary>
        /// 中サイズ
        /// </summary>
        [JsonProperty("medium")]
        public MediaSize Medium { get; set; }
    }

    /// <summary>
    /// 画像サイズ。
    /// </summary>
    public class MediaSize
    {
        /// <summary>
        /// 画像高さ
        /// </summary>
        [JsonProperty("h")]
        public int Height { get; set; }

        /// <summary>
        /// 画像幅
        /// </summary>
        [JsonProperty("w")]
        public int Width { get; set; }

        /// <summary>
        /// リサイズタイプ
        /// </summary>
        [JsonProperty("resize")]
        public string Resize { get; set; }
    }

    /// <summary>
    /// ユーザー情報
    /// </summary>
    public class TweetsUser
    {
        /// <summary>
        /// ユーザーID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// URL
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// 言語
        /// </summary>
        [JsonProperty("lang")]
        public string Lang { get; set; }

        /// <summary>
        /// ユーザー名
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// プロフィール画像（https）
        /// </summary>
        [JsonProperty("profile_image_url_https")]
        public string ProfileImageUrlHttps { get; set; }
    }
}
