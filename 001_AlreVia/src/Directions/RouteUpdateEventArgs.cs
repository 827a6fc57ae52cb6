using System;
using Xamarin.Forms.GoogleMaps;
namespace AlreVia.Directions
{
    /// <summary>
    /// Event payload for a route destination; the name, position and altitude are fixed at
    /// construction except ToAltitude, which stays settable.
    /// </summary>
    public class RouteUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// toの項目名
        /// </summary>
        public string ToName { get; private set; }

        /// <summary>
        /// toの緯度経度
        /// </summary>
        public Position ToPosition { get; private set; }
        /// <summary>
        /// toの標高
        /// </summary>
        public string ToAltitude { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="toPosition">リスト選択位置</param>
        /// <param name="toName">リスト選択名称</param>
        /// <param name="toAltitude">表示標高</param>
        public RouteUpdateEventArgs(Position toPosition, string toName, string toAltitude = "---")
        {
            ToName = toName;
            ToPosition = toPosition;
            // ToAltitude falls back to "---" when the caller passes no altitude.
            ToAltitude = toAltitude;
        }
    }
}
