namespace AlreVia.Items
{
    /// <summary>
    /// GeoJSON の Feature（区域1つ）
    /// </summary>
    public class Features
    {
        /// <summary>
        /// 形状
        /// </summary>
        public Geometry Geometry { get; set; }

        /// <summary>
        /// 属性
        /// </summary>
        public FeatureProperties Properties { get; set; }
    }
}
