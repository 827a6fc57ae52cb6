using System;

namespace AlreVia.Items
{
    /// <summary>
    /// エリア通知（json/area_notification.json）
    /// 範囲（中心と半径）に入ると通知する
    /// </summary>
    public class AreaNotification
    {
        /// <summary>
        /// 通知ID（ジオフェンスと通知のID）
        /// </summary>
        public int NotifyId { get; set; }

        /// <summary>
        /// 通知名（通知の見出し）
        /// </summary>
        public string NotifyName { get; set; }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 中心の緯度
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// 中心の経度
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// 半径（メートル）
        /// </summary>
        public double Radius { get; set; }

        /// <summary>
        /// 通知開始日（この日を含む）
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 通知終了日（この日を含む）
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 受信日時
        /// </summary>
        public DateTime ResponseDate { get; set; }
    }
}
