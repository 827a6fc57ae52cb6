/*
 * Models for the JSON behind the action screens, filled by Newtonsoft.Json. ActionInfo is the
 * root: it holds the top links, the sginfo counters, e-learning groups, member file data, efforts
 * and top images. JsonProperty maps each snake_case key to a property. JsonIgnore properties are
 * computed when read and are never serialized. The computed Thumbnail and source properties turn a
 * stored file name into a full address through WebRequest.GetActionUrl, mostly under a "files/"
 * prefix, while the Date and Registration properties format a DateTime with Japanese year, month
 * and day characters.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using AlreVia.Config;
using AlreVia.Http;

namespace AlreVia.Items
{
    /// <summary>
    /// Code that holds a BaseActionItem reads Date through this virtual property without knowing
    /// the concrete type; Effort and ActionDetailItem override it with a computed value, while
    /// EffortListItem keeps this plain settable one.
    /// </summary>
    public class BaseActionItem
    {
        public virtual string Date { get; set; }
    }

    /// <summary>
    /// Newtonsoft leaves any member whose key is absent from the JSON at its default, so each of
    /// these can be null.
    /// </summary>
    public class ActionInfo
    {
        [JsonProperty("top")]
        public Top Top { get; set; }

        [JsonProperty("sginfo")]
        public Sginfo Sginfo { get; set; }

        [JsonProperty("elearnings")]
        public List<Elearnings> Elearnings { get; set; }

        [JsonProperty("member")]
        public ActionMember Member { get; set; }

        [JsonProperty("efforts")]
        public List<Effort> Efforts { get; set; }

        [JsonProperty("top_image")]
        public List<TopImage> TopImages { get; set; }
        
        /// <summary>
        /// Kept as the raw string from stoppo_url; unlike the image fields, it is not passed
        /// through GetActionUrl.
        /// </summary>
        [JsonProperty("stoppo_url")]
        public string StoppoUrl { get; set; }
    }

    public class Top
    {
        [JsonProperty("left")]
        public SagiMovieLink LeftSagiMovieLink { get; set; }

        [JsonProperty("right")]
        public SagiMovieLink RightSagiMovieLink { get; set; }
    }

    public class SagiMovieLink
    {
        [JsonProperty("img")]
        public string Img { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }

        /// <summary>
        /// Bound from the JSON boolean isoutside; false when the key is missing.
        /// </summary>
        [JsonProperty("isoutside")]
        public bool IsOutSide { get; set; }

        [JsonProperty("time")]
        public string Time { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    /// <summary>
    /// Every value, counts and amounts included, stays the string the JSON sends; nothing here
    /// parses it as a number.
    /// </summary>
    public class Sginfo
    {
        [JsonProperty("number_of_title")]
        public string NumberOfTitle { get; set; }

        [JsonProperty("number_of_events")]
        public string NumberOfEvents { get; set; }

        [JsonProperty("number_of_events_at")]
        public string NumberOfEventsAt { get; set; }

        [JsonProperty("amount_of_title")]
        public string AmountOfTitle { get; set; }

        [JsonProperty("amount_of_damage")]
        public string AmountOfDamage { get; set; }

        [JsonProperty("amount_of_damage_at")]
        public string AmountOfDamageAt { get; set; }
    }

    public class Elearnings
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("contents")]
        public List<ElearningContents> Contents { get; set; }
    }

    public class ElearningContents
    {
        /// <summary>
        /// Runs Regex.Unescape on Description, so escape sequences written as text, such as \n or
        /// \t, become a real line break or tab; Description must not be null, because
        /// Regex.Unescape throws on null.
        /// </summary>
        [JsonIgnore]
        public string Name
        {
            get { return Regex.Unescape(Description); }
        }

        /// <summary>
        /// E-ラーニングのタイトル
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// E-ラーニングの説明文
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// E-ラーニングのサムネイル画像名
        /// </summary>
        [JsonProperty("img")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Returns an empty string for a null or empty ImageUrl without calling GetActionUrl;
        /// otherwise it passes ImageUrl as is, without the files/ prefix that the other item types
        /// add.
        /// </summary>
        [JsonIgnore]
        public string Thumbnail
        {
            get
            {
                if(string.IsNullOrEmpty(ImageUrl))
                {
                    return "";
                }

                return WebRequest.GetActionUrl(ImageUrl, false);
            }
        }

        /// <summary>
        /// E-ラーニングのリンク先タイプ
        /// 0：内部リンク
        /// 1：外部リンク（ブラウザで起動）
        /// 2：外部リンク（アプリの外部リンクコントロールを通じて起動。JavaScript使用可能）
        /// </summary>
        [JsonProperty("link_type")]
        public int LinkType { get; set; }

        /// <summary>
        /// リンク先URL(link_type:1として登録した場合に使用する項目）
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// E-ラーニングの更新日
        /// 例）2017年8月8日
        /// </summary>
        [JsonProperty("time")]
        public string Time { get; set; }
    }

    public class ActionMember
    {
        [JsonProperty("file_url")]
        public string FileUrl { get; set; }

        [JsonProperty("file_size")]
        public string FileSize { get; set; }
    }

    /// <summary>
    /// 活動状況
    /// </summary>
    public class Effort : BaseActionItem
    {
        [JsonProperty("effort_id")]
        public int Id { get; set; }

        [JsonProperty("effort_name")]
        public string Name { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Same empty guard as ElearningContents.Thumbnail, but the name gets a prefix: an
        /// image_url of a.png becomes files/a.png before GetActionUrl.
        /// </summary>
        [JsonIgnore]
        public string Thumbnail
        {
            get
            {
                if (string.IsNullOrEmpty(ImageUrl))
                {
                    return "";
                }

                return WebRequest.GetActionUrl($"files/{ImageUrl}", false);
            }
        }

        /// <summary>
        /// Filled from the app_url key, not url.
        /// </summary>
        [JsonProperty("app_url")]
        public string FileUrl { get; set; }

        [JsonProperty("created_at_jp")]
        public string CreatedAt { get; set; }

        /// <summary>
        /// Returns the server's created_at_jp string unchanged, whereas ActionDetailItem formats a
        /// DateTime.
        /// </summary>
        [JsonIgnore]
        public override string Date
        {
            get
            {
                return CreatedAt;
            }
        }
    }

    // デジポリ、サイン警察のリスト
    public class EffortListItem: BaseActionItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("icon")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Has no empty check: a null or empty icon still builds the path files/ and calls
        /// GetActionUrl.
        /// </summary>
        [JsonIgnore]
        public string ImageUrlSource
        {
            get => WebRequest.GetActionUrl($"files/{ImageUrl}", false);
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("url")]
        public string FileUrl { get; set; }

        /// <summary>
        /// Always an empty string; there is no JSON key behind it.
        /// </summary>
        [JsonIgnore]
        public string Time { get => ""; }

        [JsonProperty("release_at")]
        public DateTime ReleaseAt { get; set; }

        /// <summary>
        /// Formats ReleaseAt with the pattern yyyy年MM月dd日; MM and dd pad to two digits, so month 8
        /// and day 3 appear as 08 and 03.
        /// </summary>
        [JsonIgnore]
        public string Registration
        {
            get
            {
                return ReleaseAt.ToString("yyyy年MM月dd日");
            }
        }
    }

    public class ActionDetailItem : BaseActionItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// The new key arrives as a string, not a boolean.
        /// </summary>
        [JsonProperty("new")]
        public string New { get; set; }

        [JsonProperty("release_at")]
        public DateTime ReleaseAt { get; set; }

        /// <summary>
        /// Built from ReleaseAt with the same pattern as EffortListItem.Registration, so it
        /// reflects whatever deserialization stored there.
        /// </summary>
        [JsonIgnore]
        public override string Date
        {
            get
            {
                return ReleaseAt.ToString("yyyy年MM月dd日");
            }
        }

		/// <summary>
		/// Returns an empty string for an empty Icon; otherwise it prefixes files/ before calling
		/// GetActionUrl.
		/// </summary>
		[JsonIgnore]
		public string Thumbnail
		{
			get
			{
                if(string.IsNullOrEmpty(Icon))
				{
					return "";
				}

				return WebRequest.GetActionUrl($"files/{Icon}", false);
			}
		}
    }

    /// <summary>
    /// Does not derive from BaseActionItem, so its Date is a separate non-virtual property.
    /// </summary>
    public class TopImage
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("target")]
        public string Target { get; set; }

        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Formats UpdatedAt with the same year, month and day pattern as the other items.
        /// </summary>
        [JsonIgnore]
        public string Date
        {
            get
            {
                return UpdatedAt.ToString("yyyy年MM月dd日");
            }
        }

        /// <summary>
        /// Uses the same empty guard and files/ prefix as Effort.Thumbnail.
        /// </summary>
        [JsonIgnore]
        public string Thumbnail
        {
            get
            {
                if(string.IsNullOrEmpty(ImageUrl))
                {
                    return "";
                }

                return WebRequest.GetActionUrl($"files/{ImageUrl}", false);
            }
        }
    }
}
