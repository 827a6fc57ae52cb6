using Newtonsoft.Json;
using AlreVia.Config;

namespace AlreVia.Items
{
    /// <summary>
    /// ユーザーID、パスワード変更モデル
    /// </summary>
    public class UserChange
    {
        /// <summary>
        /// id変更時の新しいユーザーID
        /// </summary>
        [JsonProperty("change_id")]
        public string ChangeId { get; set; }

        /// <summary>
        /// パスワード変更時の新しいパスワード
        /// </summary>
        [JsonProperty("change_pass")]
        public string ChangePass { get; set; }
    }
    /// <summary>
    /// ユーザー情報
    /// </summary>
    public class UserProfile
    {
        /// <summary>
        /// ユーザーID
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }

        /// <summary>
        /// 性別
        /// </summary>
        [JsonProperty("sex")]
        public int Sex { get; set; }

        /// <summary>
        /// 生年
        /// </summary>
        [JsonProperty("born")]
        public int Born { get; set; }

        /// <summary>
        /// 住居形態
        /// </summary>
        [JsonProperty("residence")]
        public int Residence { get; set; }

        /// <summary>
        /// スマイルポリスで利用するニックネーム
        /// </summary>
        [JsonProperty("nick_name")]
        public string NickName { get; set; }

        /// <summary>
        /// メインメンバーのアバターID
        /// </summary>
        [JsonProperty("avatar")]
        public int Avatar { get; set; }

        /// <summary>
        /// サブメンバーの移住者IDの配列
        /// </summary>
        [JsonProperty("members")]
        public string[] Members { get; set; }

        /// <summary>
        /// もととなったモデルの再展開するものがなく引用(SettingsItem.cs)
        /// </summary>
        /// <returns></returns>
        public SettingsItem Clone() => JsonConvert.DeserializeObject<SettingsItem>(
                                            Newtonsoft.Json.JsonConvert.SerializeObject(this)
                                            );
    }
}
