/*
 * One member entry from the API, shown in a notification list. IsChecked holds a UI checkbox state
 * and notifies views. The other computed properties derive enablement flags and an avatar address
 * from the received fields.
 */
using System;
using Newtonsoft.Json;
using AlreVia.Http;
using System.ComponentModel;

namespace AlreVia.Items
{
    public class MemberCall: INotifyPropertyChanged
    {

        #region 頂いたフォーマット

        /// <summary>
        /// The JSON key "id" maps to UserId and is read as a string.
        /// </summary>
        [JsonProperty("id")]
        public string UserId { get; set; }

        /// <summary>
        /// ニックネーム
        /// </summary>
        [JsonProperty("nick_name")]
        public string NickName { get; set; }

        [JsonProperty("avatar")]
        public int Avatar { get; set; }

        [JsonProperty("is_location")]
        public int IsLocation { get; set; }

        /// <summary>
        /// 経度
        /// </summary>
        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        /// <summary>
        /// 緯度
        /// </summary>
        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        /// <summary>
        /// 最終更新時刻
        /// </summary>
        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }


        /// <summary>
        /// Not serialized and starts false, so every freshly deserialized member is unchecked.
        /// </summary>
        bool _IsChecked = false;

        /// <summary>
        /// default false
        /// 通知設定のチェックボックス
        /// </summary>
        [JsonIgnore]
        public bool IsChecked
        {
            get
            {
                return this._IsChecked;
            }
            set
            {
                this._IsChecked = value;
                // Raised on every set, including when the value does not change.
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        /// <summary>
        /// 通知先ボタン-の設定用
        /// </summary>
        [JsonIgnore]
        public bool LocationEnabled
        {
            get
            {
                // Any positive IsLocation enables it; 0 or a negative value disables it.
                return (this.IsLocation > 0);
            }
        }

        [JsonIgnore]
        public bool FenriniaEnabled
        {
            get
            {
                // Measured against local time. Updated 71.5 hours ago with non-zero coordinates
                // gives true, while 73 hours ago gives false. A zero longitude or latitude gives
                // false at any age. An UpdatedAt in the future gives negative hours and passes the
                // 72-hour check.
                TimeSpan ts = DateTime.Now.Subtract(this.UpdatedAt);
                if( ts.TotalHours <= 72 &&this.Longitude != 0 && this.Latitude != 0)
                {
                    return true;
                }

                return false;
            }
        }

        [JsonIgnore]
        public string AvatarSource
        {
            get
            {
                // Example: Avatar 3 loads "files/fenrinia/avatar_3.png" through WebRequest.GetUrl.
                return WebRequest.GetUrl(string.Format("files/fenrinia/avatar_{0}.png", this.Avatar), false); 
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Takes the name explicitly; there is no CallerMemberName here.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


    }
}
