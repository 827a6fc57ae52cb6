using System;
using System.Globalization;
using System.Threading.Tasks;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Service;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace AlreVia.Config
{
    /// <summary>
    /// デバイスに保存する値
    /// </summary>
    public static class UserSettings
    {
        /// <summary>
        /// The service is resolved once when the type is first used; every property read and write
        /// goes through it.
        /// </summary>
        private static ISharedPreference SharedPreference = DependencyService.Get<ISharedPreference>();
        /// <summary>
        /// 表示言語
        /// language setting
        /// </summary>
        public static CultureInfo Culture;

        /// <summary>
        /// デバイスに保存されたユーザーID
        /// User ID
        /// </summary>
        public static string USER_ID { get; private set; }

        /// <summary>
        /// 通知用デバイストークン
        /// Device token for notification
        /// </summary>
        public static string DEVICE_TOKEN { get; private set; }
        /// <summary>
        /// 壁紙名
        /// </summary>
        public static string WALLPAPER_NAME { get; private set; }
        /// <summary>
        /// 壁紙ソース
        /// </summary>
        public static string WALLPAPER_SOURCE { get; private set; }
        /// <summary>
        /// ブザー送信時の送信者名
        /// </summary>
        public static string BUZZER_SEND_NAME { get; set; }
        /// <summary>
        /// ブザー送信時の送信者の位置情報送信設定
        /// Buzzer sending setting of sender's location at the time of sending
        /// </summary>
        public static bool BUZZER_SEND_LOCATION { get; set; }

        /// <summary>
        /// 最終アクセス
        /// </summary>
        /// <value>The last access.</value>
        public static string LAST_ACCESS { get; private set; }

        /// <summary>
        /// わが家まもろ～る（子供・女性異変検知）の初期設定をしたかどうか
        /// </summary>
        /// <value><c>true</c> if this instance is first run inco; otherwise, <c>false</c>.</value>
        public static bool IS_FIRST_RUN_INCO { get; private set; }
        /// <summary>
        /// わが家まもろーる語書画面フラグ メニュー
        /// </summary>
        public static int FIRST_FLAG_REQUEST_GEOFENCE_PERMISSION { get; private set; }
        /// <summary>
        /// わが家まもろーる語書画面フラグ プロファイル編集
        /// </summary>
        public static int FIRST_FLAG_PROFILE_EDIT { get; private set; }
        /// <summary>
        /// わが家まもろーる語書画面フラグ 子どもマーカー設置
        /// </summary>
        public static int FIRST_FLAG_PATROL_HELP { get; private set; }
        /// <summary>
        /// わが家まもろーるGPS動的状態の選択
        /// </summary>
        public static bool IS_ARROWED_AREA_NOTIFICATION { get; private set; }
        /// <summary>
        /// 1.8アップデートリリース 地域安全情報表示
        /// </summary>
        public static bool MAP_POLICY { get; private set; }

        /// <summary>
        /// 警戒エリアからの発報音(子供)
        /// </summary>
        /// <value>The type of the child sound.</value>
        public static int MOLESTER_SOUND_TYPE { get; private set; } = 0;

        /// <summary>
        /// 保存地点の位置情報の更新
        /// </summary>
        /// <value><c>true</c> if this instance is keep location; otherwise, <c>false</c>.</value>
        public static bool IS_KEEP_LOCATION { get; private set; }
        /// <summary>
        /// 緯度
        /// </summary>
        /// <value>The keep location latitude.</value>
        public static double KEEP_LOCATION_LATITUDE { get; private set; }
        /// <summary>
        /// 経度
        /// </summary>
        /// <value>The keep location longitude.</value>
        public static double KEEP_LOCATION_LONGITUDE { get; private set; }
        /// <summary>
        /// ズーム
        /// </summary>
        /// <value>The keep location zoom.</value>
        public static double KEEP_LOCATION_ZOOM { get; private set; }

        /// <summary>
        /// スタートアップページの保存
        /// 0:今いる場所モード／1:周辺編集モード
        /// </summary>
        /// <value>The index of the start up page.</value>
        public static int START_UP_PAGE { get; private set; }

        /// <summary>
        /// 実施中のパトロールセッション
        /// </summary>
        public static string CurrentPatrolSession { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public static void Load()
        {
            // The device culture is applied as the locale before the stored values are loaded.
            Culture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            DependencyService.Get<ILocalize>().SetLocale(Culture);
            //保存された値の取得
            USER_ID = GetStringSharedPreference("USER_ID");
            DEVICE_TOKEN = GetStringSharedPreference("DEVICE_TOKEN");
            BUZZER_SEND_NAME = GetStringSharedPreference("BUZZER_SEND_NAME");
            BUZZER_SEND_LOCATION = SharedPreference.GetBool("BUZZER_SEND_LOCATION");
            // LAST_ACCESS is read directly, so it may be null when nothing is stored.
            LAST_ACCESS = SharedPreference.GetString("LAST_ACCESS");
            IS_FIRST_RUN_INCO = SharedPreference.GetBool("IS_FIRST_RUN_INCO");
            MOLESTER_SOUND_TYPE = SharedPreference.GetInt("MOLESTER_SOUND_TYPE");
            FIRST_FLAG_REQUEST_GEOFENCE_PERMISSION = SharedPreference.GetInt("FIRST_FLAG_REQUEST_GEOFENCE_PERMISSION");         
            FIRST_FLAG_PROFILE_EDIT = SharedPreference.GetInt("FIRST_FLAG_PROFILE_EDIT");
            FIRST_FLAG_PATROL_HELP = SharedPreference.GetInt("FIRST_FLAG_PATROL_HELP");
            IS_ARROWED_AREA_NOTIFICATION = SharedPreference.GetBool("IS_ARROWED_AREA_NOTIFICATION");
            IS_KEEP_LOCATION = SharedPreference.GetBool("IS_KEEP_LOCATION");
            KEEP_LOCATION_LATITUDE = SharedPreference.GetDouble("KEEP_LOCATION_LATITUDE");
            KEEP_LOCATION_LONGITUDE = SharedPreference.GetDouble("KEEP_LOCATION_LONGITUDE");
            KEEP_LOCATION_ZOOM = SharedPreference.GetDouble("KEEP_LOCATION_ZOOM");
            // A stored zoom of 0 counts as unset and falls back to 15.38.
            if (KEEP_LOCATION_ZOOM == 0)
            {
                KEEP_LOCATION_ZOOM = 15.38;
            }
            START_UP_PAGE = SharedPreference.GetInt("START_UP_PAGE");
            MAP_POLICY = SharedPreference.GetBool("MAP_POLICY");
                           
        }

        /// <summary>
        /// 文字列型のデータを取得
        /// </summary>
        /// <returns>The string shared preference.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        private static string GetStringSharedPreference(string key, string defaultValue = "")
        {
            // Null or empty stored values are replaced by defaultValue.
            string value = SharedPreference.GetString(key);
            if (string.IsNullOrEmpty(value))
            {
                value = defaultValue;
            }
            return value;
        }

        /// <summary>
        /// 使用言語
        /// </summary>
        /// <value>The name of the culture.</value>
        public static string CultureName { get { return Culture.Name.Substring(0, 2).ToLower(); } }

        /// <summary>
        /// ユーザーID変更
        /// ユーザーIDは初回起動時のみ
        /// </summary>
        /// <param name="id">Identifier.</param>
        public static void ChangeUserId(string id)
        {
            SharedPreference.SetString("USER_ID", id);
            USER_ID = id;

        }

        /// <summary>
        /// ブザー送信者の名前を保存
        /// </summary>
        /// <param name="name">Name.</param>
        public static void ChangeBuzzerName(string name)
        {
            SharedPreference.SetString("BUZZER_SEND_NAME", name);
            BUZZER_SEND_NAME = name;
        }

        /// <summary>
        /// ブザー送信時の送信者の位置情報送信設定
        /// </summary>
        /// <param name="check">If set to <c>true</c> check.</param>
        public static void ChangeBuzzerLocation(bool check)
        {
            SharedPreference.SetBool("BUZZER_SEND_LOCATION", check);
            BUZZER_SEND_LOCATION = check;
        }

        /// <summary>
        /// 子供・女性の異変検知ヘルプ表示を保存
        /// </summary>
        /// <param name="check">If set to <c>true</c> check.</param>
        public static void ChangeIsIncoHouseTurtial(bool check)
        {
            SharedPreference.SetBool("IS_FIRST_RUN_INCO", check);
            IS_FIRST_RUN_INCO = check;
        }

        /// <summary>
        /// 発報音鳴動タイプを保存
        /// </summary>
        /// <param name="type">Type.</param>
        public static void ChangeRepelSoundType(int type)
        {
            SharedPreference.SetInt("MOLESTER_SOUND_TYPE", type);
            MOLESTER_SOUND_TYPE = type;
        }

        /// <summary>
        /// わが家まもろ～ル警戒エリア編集画面ヘルプ起動フラグを保存
        /// </summary>
        /// <param name="value">Value.</param>
        public static void ChangeRequestGeofencePermission(int value)
        {
            SharedPreference.SetInt("FIRST_FLAG_REQUEST_GEOFENCE_PERMISSION", value);
            FIRST_FLAG_REQUEST_GEOFENCE_PERMISSION = value;
        }


        /// <summary>
        /// 地域安全情報の状態保存
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public static void UpdateMapPolicy(bool value)
        {
            SharedPreference.SetBool("MAP_POLICY", value);
            MAP_POLICY = value;
        }

        /// <summary>
        /// プロファイル編集ヘルプ起動フラグを保存
        /// </summary>
        /// <param name="value">Value.</param>
        public static void ChangeFirstFlagProfileEdit(int value)
        {
            SharedPreference.SetInt("FIRST_FLAG_PROFILE_EDIT", value);
            FIRST_FLAG_PROFILE_EDIT = value;
        }

        /// <summary>
        /// じゅとシー応援マップヘルプタンルフラグ
        /// </summary>
        /// <param name="value">Value.</param>
        public static void ChangeFirstFlagPatrolHelp(int value)
        {
            SharedPreference.SetInt("FIRST_FLAG_PATROL_HELP", value);
            FIRST_FLAG_PATROL_HELP = value;
        }

        /// <summary>
        /// GPS動的状態の選択の変更
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public static void ChangeIsArrowedAreaNotification(bool value)
        {
            SharedPreference.SetBool("IS_ARROWED_AREA_NOTIFICATION", value);
            IS_ARROWED_AREA_NOTIFICATION = value;
        }

        /// <summary>
        /// 通信用デバイストークンの保存
        /// </summary>
        /// <param name="deviceToken">Device token.</param>
        public static async Task ChangeDeviceToken(string deviceToken)
        {
            // Without a user ID, the token is never registered or stored.
            if (!string.IsNullOrEmpty(UserSettings.USER_ID))
            {
                // The server is called only when the token is new or different, so repeated calls
                // with the same token do nothing.
                if (string.IsNullOrEmpty(DEVICE_TOKEN) || !DEVICE_TOKEN.Equals(deviceToken))
                {
                    //現在のデバイス情報の取得
                    var body = await WebRequest.GetAsync(WebRequest.GetUrl("register/device", false), new System.Collections.Generic.Dictionary<string, string>()
                    {
                        { "user_id", USER_ID }
                    });
                    SettingsItem settings;
                    // The current device record is fetched and modified, so server fields not set
                    // here are sent back unchanged.
                    if (WebRequest.CheckResponse(body) && WebRequest.DeserializeObject(body, out settings))
                    {
                        settings.DeviceToken = deviceToken;
                        // OS is 1 on iOS and 2 on every other platform.
                        settings.OS = Device.RuntimePlatform == "iOS" ? 1 : 2;
                        settings.UserAgent = App.MyDevice.UserAgent;
                        settings.AppVersion = App.MyDevice.AppVersion;
                        //デバイス情報を更新
                        var param = JsonConvert.SerializeObject(settings);
                        var result = await WebRequest.PostAsync(WebRequest.GetUrl("register/device", false), param);
                        if (WebRequest.CheckResponse(result))
                        {
                            // The token is saved locally only after the server accepts it, so a
                            // failure retries next time.
                            SharedPreference.SetString("DEVICE_TOKEN", deviceToken);
                            DEVICE_TOKEN = deviceToken;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 最終サーバーアクセス時間の保存
        /// </summary>
        /// <param name="time">Time.</param>
        public static void UpdateLastAccess(string time)
        {
            SharedPreference.SetString("LAST_ACCESS", time);
            LAST_ACCESS = time;
        }

        /// <summary>
        /// 地域安全情報地点保存
        /// </summary>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        /// <param name="zoom">Zoom.</param>
        public static void UpdateKeepLocation(double latitude, double longitude, double zoom)
        {
            // Saving a location also sets IS_KEEP_LOCATION, which no method shown here clears.
            SharedPreference.SetBool("IS_KEEP_LOCATION", true);
            IS_KEEP_LOCATION = true;
            SharedPreference.SetDouble("KEEP_LOCATION_LATITUDE", latitude);
            KEEP_LOCATION_LATITUDE = latitude;
            SharedPreference.SetDouble("KEEP_LOCATION_LONGITUDE", longitude);
            KEEP_LOCATION_LONGITUDE = longitude;
            SharedPreference.SetDouble("KEEP_LOCATION_ZOOM", zoom);
            KEEP_LOCATION_ZOOM = zoom;
        }

        /// <summary>
        /// 最終スタートアップページ
        /// </summary>
        /// <param name="index">Index.</param>
        public static void ChangeStartUpPage(int index)
        {
            SharedPreference.SetInt("START_UP_PAGE", index);
            START_UP_PAGE = index;
        }
    }
}
