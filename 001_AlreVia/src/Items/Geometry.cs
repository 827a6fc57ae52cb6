namespace AlreVia.Items
{
    /// <summary>
    /// GeoJSON の形状（MultiPolygon）
    /// </summary>
    public class Geometry
    {
        /// <summary>
        /// 座標 [ポリゴン][リング（0 が外周）][点][経度, 緯度]
        /// </summary>
        public string[][][][] Coordinates { get; set; }
    }
}
