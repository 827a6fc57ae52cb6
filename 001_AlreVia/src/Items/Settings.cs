using AlreVia.Config;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlreVia.Items
{
    /// <summary>
    /// api側の更新がないパターンは、forms側ではこちらのモデルのパラメータを利用して反映するが、
    /// api側の更新がある場合は個別に設定
    /// </summary>
    public class SettingsItem
    {
        /// <summary>
        /// ユーザーID
        /// </summary>
        [JsonProperty("user_id")]
        public string UserID { get ; set ; }

        /// <summary>
        /// 言語
        /// </summary>
        [JsonProperty("lang")]
        public string Lang { get; set; }

        /// <summary>
        /// OSタイプ
        /// </summary>
        [JsonProperty("os")]
        public int OS { get; set; }

        /// <summary>
        /// デバイストークン
        /// </summary>
        [JsonProperty("device_token")]
        public string DeviceToken { get; set; }

        /// <summary>
        /// UA
        /// </summary>
        [JsonProperty("user_agent")]
        public string UserAgent { get; set; }

        /// <summary>
        /// アプリバージョン
        /// </summary>
        [JsonProperty("app_version")]
        public string AppVersion { get; set; }

        /// <summary>
        /// プッシュ通知trueかfalse, tureは1, falseは0
        /// </summary>
        [JsonProperty("push_enable")]
        public int PushEnable { get; set; }

        /// <summary>
        /// 市区町村配列
        /// </summary>
        [JsonProperty("push_city_codes")]
        public List<int> CityCodes { get; set; }

        /// <summary>
        /// 侵入窃盗 1にすると受信 0にすると受信しない
        /// </summary>
        [JsonProperty("robber")]
        public int Robber { get; set; }

        /// <summary>
        /// ひったくり
        /// </summary>
        [JsonProperty("snatcher")]
        public int Snatcher { get; set; }

        /// <summary>
        /// 徘徊高齢者・認知症
        /// </summary>
        [JsonProperty("phantom_killer")]
        public int PhantomKiller { get; set; }

        /// <summary>
        /// 不審者・声掛け
        /// </summary>
        [JsonProperty("suspicious_person")]
        public int SuspiciousPerson { get; set; }

        /// <summary>
        /// 特殊詐欺
        /// </summary>
        [JsonProperty("phone_fraud")]
        public int PhoneFraud { get; set; }

        /// <summary>
        /// クローンを作成する。新たにコンストラクタを作る代わりに・・・
        /// </summary>
        /// <returns></returns>
        public SettingsItem Clone() =>JsonConvert.DeserializeObject<SettingsItem>(
                                             Newtonsoft.Json.JsonConvert.SerializeObject(this)
                                             );
    }

    /// <summary>
    /// One selectable city. CityCode is an Int32 like the elements of SettingsItem.CityCodes, so a
    /// chosen code can go into that list as is.
    /// </summary>
    public class SettingCity
    {
        [JsonProperty("city_code")]
        public Int32 CityCode { get; set; }

        [JsonProperty("city_name")]
        public String CityName { get; set; }
    }
}
