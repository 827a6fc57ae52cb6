using System;
using AlreVia.Service;
using Xamarin.Forms;

namespace AlreVia.Config
{
    /// <summary>
    /// サーバ側更新日時の管理
    /// </summary>
    public static class Revision
    {
        /// <summary>
        /// 記事（お知らせ・地域安全情報）
        /// </summary>
        /// <value>The files revision.</value>
        public static string CONTENTS { get; private set; }
        /// <summary>
        /// 掲示板
        /// </summary>
        /// <value>The display point revision.</value>
        public static string DISPLAY_POINT_TIMESTAMP { get; private set; }
        /// <summary>
        /// ちかまちスポット
        /// </summary>
        /// <value>The alrevia point revision.</value>
        public static string ALREVIA_POINT_TIMESTAMP { get; private set; }
        /// <summary>
        /// 交番・番所
        /// </summary>
        /// <value>The police station revision.</value>
        public static string POLICE_STATION { get; private set; }
        /// <summary>
        /// 東京都市区町村情報
        /// </summary>
        /// <value>The tokyo city area revision.</value>
        public static string TOKYO_CITY_AREA { get; private set; }
        /// <summary>
        /// 子供・女性 異変検知用
        /// </summary>
        /// <value>The area code revision.</value>
        public static string AREA_CODE { get; private set; }

        /// <summary>
        /// アプリアップデートチェックタイム
        /// </summary>
        /// <value>The app udate time.</value>
        public static string APP_UPDATE_TIME { get; private set; }

        /// <summary>
        /// じゅトロール応援マップ設置場所(表示)
        /// </summary>
        /// <value>The patrol help timestamp.</value>
        public static string PATROL_HELP_TIMESTAMP { get; private set; }

        /// <summary>
        /// プロモセンター
        /// </summary>
        /// <value>The campaign timestamp.</value>
        public static string CAMPAIGN_TIMESTAMP { get; private set; }


        // 子供・女性 異変検知用の時刻管理
        public static string INCO_MANAGE_MAXDATEPOINT { get; private set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public static void Load()
        {
            // Every revision value is read back from preferences; this must run before any of them
            // is read.
            CONTENTS = Init("CONTENTS");
            DISPLAY_POINT_TIMESTAMP = Init("DISPLAY_POINT_TIMESTAMP");
            ALREVIA_POINT_TIMESTAMP = Init("ALREVIA_POINT_TIMESTAMP");
            POLICE_STATION = Init("POLICE_STATION");
            TOKYO_CITY_AREA = Init("TOKYO_CITY_AREA");
            AREA_CODE = Init("AREA_CODE");
            // With no saved time, the current time in yyyyMMddHHmmss is used without being saved.
            APP_UPDATE_TIME = InitDate("APP_UPDATE_TIME");

            // The default is today's date followed by "000", e.g. "20240101000", in the same shape
            // as UpdateMaxPointTimeStamp writes.
            INCO_MANAGE_MAXDATEPOINT = InitManageMaxPont("INCO_MANAGE_MAXDATEPOINT");
            PATROL_HELP_TIMESTAMP = Init("PATROL_HELP_TIMESTAMP");
            CAMPAIGN_TIMESTAMP = Init("CAMPAIGN_TIMESTAMP");
        }

        /// <summary>
        /// 記事の更新日保存
        /// </summary>
        /// <param name="time">Time.</param>
        public static void UpdateContents(string time)
        {
            CONTENTS = Update("CONTENTS", time);
        }

        /// <summary>
        /// 掲示板の更新日保存
        /// </summary>
        /// <param name="time">Time.</param>
        public static void UpdateDisplayPoint(string time)
        {
            DISPLAY_POINT_TIMESTAMP = Update("DISPLAY_POINT_TIMESTAMP", time);
        }

        /// <summary>
        /// ちかまちスポットの更新日保存
        /// </summary>
        /// <param name="time">Time.</param>
        public static void UpdateAlreViaPoint(string time)
        {
            ALREVIA_POINT_TIMESTAMP = Update("ALREVIA_POINT_TIMESTAMP", time);
        }

        /// <summary>
        /// 交番・番所の更新日保存
        /// </summary>
        /// <param name="time">Time.</param>
        public static void UpdatePoliceStation(string time)
        {
            POLICE_STATION = Update("POLICE_STATION", time);
        }

        /// <summary>
        /// 東京都市区町村の更新日保存
        /// </summary>
        /// <param name="time">Time.</param>
        public static void UpdateCityArea(string time)
        {
            TOKYO_CITY_AREA = Update("TOKYO_CITY_AREA", time);
        }

        /// <summary>
        /// 子供・女性異変検知の更新日保存
        /// </summary>
        /// <param name="time">Time.</param>
        public static void UpdateCityAreaCode(string time)
        {
            AREA_CODE = Update("AREA_CODE", time);
        }

        /// <summary>
        /// アプリ起動時の時間保存
        /// </summary>
        /// <param name="time">Time.</param>
        public static void UpdateAppUdateTime(string time)
        {
            APP_UPDATE_TIME = Update("APP_UPDATE_TIME", time);
        }

        /// <summary>
        /// 子供・女性の異変判定の時間を更新
        /// </summary>
        /// <param name="time">Time.</param>
        /// <param name="point">Point.</param>
        public static void UpdateMaxPointTimeStamp(string time, int point)
        {
            // The point is left-padded to three digits and appended, e.g. time "20240101" with
            // point 7 stores "20240101007".
            INCO_MANAGE_MAXDATEPOINT = Update("INCO_MANAGE_MAXDATEPOINT", time + point.ToString().PadLeft(3, '0'));
        }

        /// <summary>
        /// じゅとロール応援マップ表示日更新
        /// </summary>
        /// <param name="time">Time.</param>
        public static void UpdatePatrolHelpTimestamp(string time)
        {
            PATROL_HELP_TIMESTAMP = Update("PATROL_HELP_TIMESTAMP", time);
        }

        /// <summary>
        /// プロモセンター更新日
        /// </summary>
        /// <param name="time">Time.</param>
        public static void UpdateCampaignTimestamp(string time)
        {
            CAMPAIGN_TIMESTAMP = Update("CAMPAIGN_TIMESTAMP", time);
        }

        /// <summary>
        /// 初期値取得
        /// </summary>
        /// <param name="key">Key.</param>
        private static string Init(string key)
        {
            var val = DependencyService.Get<ISharedPreference>().GetString(key);
            // This tests the key rather than the stored value, so a null value from preferences is
            // returned as it is.
            if (string.IsNullOrEmpty(key))
            {
                val = "";
            }
            return val;
        }
        /// <summary>
        /// 初期日付取得
        /// </summary>
        /// <param name="key">Key.</param>
        private static string InitDate(string key)
        {
            var val = DependencyService.Get<ISharedPreference>().GetString(key);
            if (string.IsNullOrEmpty(key))
            {
                val = "";
            }
            if (string.IsNullOrEmpty(val))
            {
                val = DateTime.Now.ToString("yyyyMMddHHmmss");
            }
            return val;
        }

        /// <summary>
        /// 子供・女性 異変検知用初期値取得
        /// </summary>
        /// <returns>The manage max pont.</returns>
        /// <param name="key">Key.</param>
        private static string InitManageMaxPont(string key)
        {
            // Apart from the fallback default, this matches InitDate.
            var val = DependencyService.Get<ISharedPreference>().GetString(key);
            if (string.IsNullOrEmpty(key))
            {
                val = "";
            }
            if (string.IsNullOrEmpty(val))
            {
                val = DateTime.Now.ToString("yyyyMMdd") + "000";
            }
            return val;
        }

        /// <summary>
        /// 日付を記録
        /// </summary>
        /// <returns>The update.</returns>
        /// <param name="key">Key.</param>
        /// <param name="time">Time.</param>
        private static string Update(string key, string time)
        {
            // The value is read back after writing, so the property holds whatever the preference
            // store actually kept.
            DependencyService.Get<ISharedPreference>().SetString(key, time);
            return DependencyService.Get<ISharedPreference>().GetString(key);
        }
    }
}
