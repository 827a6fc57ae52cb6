using System.Collections.Generic;

namespace AlreVia.Items
{
    /// <summary>
    /// GeoJSON の FeatureCollection（area/tokyo.geojson、area/tokyo_city.geojson）
    /// </summary>
    public class FeatureCollection
    {
        /// <summary>
        /// 区域
        /// </summary>
        public List<Features> Features { get; set; }
    }
}
