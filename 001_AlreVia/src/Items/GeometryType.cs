/*
 * Shape kinds for map editing, with default values 0 through 4.
 */
namespace AlreVia.Items
{
    /// <summary>
    /// マップ編集時のボタン
    /// </summary>
    public enum GeometryType
    {
        Marker,
        Polyline,
        Polygon,
        Circle,
        Rectangle
    }
}
