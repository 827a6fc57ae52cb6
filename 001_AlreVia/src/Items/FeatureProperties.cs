namespace AlreVia.Items
{
    /// <summary>
    /// 区域の属性（GeoJSON の properties）
    /// 町丁目（tokyo.geojson）は AddressCode と Address、市区町村（tokyo_city.geojson）はそれ以外を持つ
    /// </summary>
    public class FeatureProperties
    {
        /// <summary>
        /// 住所コード（事案の address_code と同じ）
        /// </summary>
        public string AddressCode { get; set; }

        /// <summary>
        /// 住所名
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 市区町村コード（"13101" などの5桁）
        /// </summary>
        public string CityCode { get; set; }

        /// <summary>
        /// 短い市区町村コード（"101" など、CityCode から 13000 を引いたもの）
        /// </summary>
        public string ShortCityCode { get; set; }

        /// <summary>
        /// 市区町村名
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// ラベルを置く緯度
        /// </summary>
        public double Lat { get; set; }

        /// <summary>
        /// ラベルを置く経度
        /// </summary>
        public double Lng { get; set; }
    }
}
