/*
 * Message record used both as JSON exchanged with the server and as a local SQLite row, with
 * computed properties for display. Members travels only in JSON, while the table keeps sent
 * members as the SentMembersJson string that SentMembers parses. SendType and MessageType choose
 * the labels, icons and texts shown.
 */
using AlreVia.Config;
using AlreVia.Http;
using AlreVia.LocalDatabase;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlreVia.Items
{
    public class SendMessage
    {
      /// <summary>
      /// Local auto-increment key, never written to JSON.
      /// </summary>
      [PrimaryKey, AutoIncrement, JsonIgnore]
        public int Id { get; set; }

        [JsonProperty("avatar")]
        public int Avatar { get; set; }

        [JsonProperty("send_id")]
        public string SendId { get; set; }


        [JsonProperty("user_id")]
        public string UserId { get; set; }


        [JsonProperty("nick_name")]
        public string NickName { get; set; }


        [JsonProperty("message")]
        public string Message { get; set; }


        [JsonProperty("message_type")]
        public string MessageType { get; set; }


        [JsonProperty("longitude")]
        public double Longitude { get; set; }


        [JsonProperty("latitude")]
        public double Latitude { get; set; }



        /// <summary>
        /// 発信タイプ
        /// </summary>
        [JsonProperty("send_type")]
        public int SendType { get; set; }


        /// <summary>
        /// 発信日付
        /// </summary>
        [JsonProperty("send_at")]
        public DateTime SendAt { get; set; }


        [JsonProperty("title")]
        public string Title { get; set; }


        /// <summary>
        /// メッセージ表示済み(ok=1 / notok=0)
        /// </summary>
        [JsonProperty("is_displayed")]
        public bool IsDisplayed { get; set; }


        /// <summary>
        /// 送信空,受信=0/送信=1
        /// </summary>
        [JsonIgnore]
        public int SenderIsMe { get; set; }
        /// <summary>
        /// ココ通知受信,ココ通知送信
        /// </summary>
        [JsonIgnore]
        public string SendOrReceive
        {
            get
            {
                // Any value other than MySendMessage.NO counts as sent.
                return MySendMessage.NO == SenderIsMe ? "受信" : "送信";
            }
        }
        [JsonIgnore]
        public Color SendOrReceiveColor
        {
            get
            {
                return MySendMessage.NO == SenderIsMe ? Color.FromHex("#dc3545") : Color.FromHex("#007bff");
            }
        }

        /// <summary>
        /// 対象移住者ID
        /// </summary>
        [Ignore, JsonProperty("members")]
        public List<string> Members { get; set; }
        /// <summary>
        /// Stored in SQLite in place of Members, which is ignored by the table.
        /// </summary>
        [JsonIgnore]
        public string SentMembersJson { get; set; }

        [Ignore, JsonIgnore]
        public string SendTypeName
        {
            get
            {
                // Ranges: above 20, 11 to 20, and 10 or less; SendType 11 therefore gets the 11–20
                // name here while ShortMessage treats it as its own code.
                if (SendType > 20)
                {
                    return "ちかん対策";
                }
                if (SendType > 10)
                {
                    return "ブザー";
                }
                return "ココ通知";
            }
        }
        [Ignore, JsonIgnore]
        public string Thumbnail
        {
            get
            {
                if (SendType > 20)
                {
                    return "ic_navbar_repel";
                }
                if (SendType > 10)
                {
                    return "ic_navbar_buzzer";
                }
                return "ic_navbar_fenrinia";
            }
        }

        [Ignore, JsonIgnore]
        public string DisplayMessage
        {
            get
            {
                // Only codes 1 to 4, 10 and 11 get text; any other code, such as 5 or 21, gives an
                // empty string.
                switch (SendType)
                {
                    default:
                        return String.Empty;
                    case 1:
                        return $"{NickName}さんが「いまここ」を発信しました。";
                    case 2:
                        return $"{NickName}さんが「ついたよ」を発信しました。";
                    case 3:
                        return $"{NickName}さんが「かえるよ」を発信しました。";
                    case 4:
                        return $"{NickName}さんが「いまどこ？」を発信しました。";
                    case 10:
                        return $"{NickName}さんが「OKです」を発信しました。";
                    case 11:
                        return $"{NickName}さんが「いいね」を発信しました。";
                }
            }
        }
        [Ignore, JsonIgnore]
        public string ShortMessage
        {
            get
            {
                switch (SendType)
                {
                    default:
                        return String.Empty;
                    case 1:
                        return "いまここ";
                    case 2:
                        return "ついたよ";
                    case 3:
                        return "かえるよ";
                    case 4:
                        return "いまどこ？";
                    case 10:
                        return "OKです";
                    case 11:
                        return "いいね";
                }
            }
        }

        /// <summary>
        /// The avatar number becomes part of the file name, so Avatar 3 resolves
        /// files/fenrinia/avatar_3.png.
        /// </summary>
        [JsonIgnore]
        public string AvatarSource { get => WebRequest.GetUrl($@"files/fenrinia/avatar_{Avatar}.png", false); }

        [Ignore, JsonIgnore]
        public List<FenriniaSentMember> SentMembers
        {
            get
            {
                // When WebRequest.DeserializeObject reports failure, an empty list is returned
                // instead of null.
                if (WebRequest.DeserializeObject<List<FenriniaSentMember>>(SentMembersJson, out List<FenriniaSentMember> member))
                {
                    return member;
                }
                return new List<FenriniaSentMember>();
            }
        }

        [Ignore, JsonIgnore]
        public bool SendMemberVisible { get => (Members?.Count ?? 0) > 0; }


        /// <summary>
        /// Without JsonIgnore, Json.NET writes this computed value into serialized output under its
        /// property name; "map" and "incident" share an icon, and unknown types give an empty
        /// string.
        /// </summary>
        public string MessageIcon
        {
            get
            {
                switch (MessageType)
                {
                    case "map":
                    case "incident":
                        return "ic_home_mail";
                    case "news":
                        return "ic_home_newinfo";
                    case "geofence":
                        return "ic_map_member";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Same type mapping as MessageIcon; unknown types give an empty title.
        /// </summary>
        public string MessageTitle
        {
            get
            {
                switch (MessageType)
                {
                    case "map":
                    case "incident":
                        return "メール";
                    case "news":
                        return "お知らせ";
                    case "geofence":
                        return "エリア通知";
                    default:
                        return "";
                }
            }
        }
    }
}
