namespace AlreVia.Pages
{
    /// <summary>
    /// マップレイヤータイプ
    /// </summary>
    public enum MapLayerType
    {
        /// <summary>
        /// 不審者情報
        /// </summary>
        Criminal = 1,
        /// <summary>
        /// わが家
        /// </summary>
        Criminal1 = 100,
        /// <summary>
        /// 外出先
        /// </summary>
        Criminal2 = 200,
        /// <summary>
        /// 不審者情報
        /// </summary>
        SuspiciousPerson = 2,

        /// <summary>
        /// 交通事故情報
        /// </summary>
        TrafficAccident = 3,

        /// <summary>
        /// 特殊詐欺
        /// </summary>
        SpecialFraud = 4,

        /// <summary>
        /// 警戒エリア(パトロールの進捗状況)
        /// </summary>
        AlertArea = 10,
        /// <summary>
        /// 巡回履歴
        /// </summary>
        PatrolHistory = 10,

        /// <summary>
        /// 最新
        /// </summary>
        MostRecent = 99,

        /// <summary>
        /// 子供・異変
        /// </summary>
        NewChild = 101,

        /// <summary>
        /// 女性・異変
        /// </summary>
        NewWoman = 102,

        /// <summary>
        /// 認知症・異変
        /// </summary>
        NewApoden = 103,

        /// <summary>
        /// 怪しい人・異変
        /// </summary>
        NewCrimal = 104,

        /// <summary>
        /// 表示を行わない
        /// </summary>
        None = 999
    }
}
