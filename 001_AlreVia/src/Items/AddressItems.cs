using System;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia.Items
{
    /// <summary>
    /// 地図に表示する区域ごとの情報（メール、統計）
    /// </summary>
    public class AddressItems
    {
        /// <summary>
        /// 種別（事案の分類、犯罪の種類）
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 集計のキー（市区町村コード,住所コード,緯度,経度）
        /// </summary>
        public string Key => string.Join(",", CityCode, AddressCode, Latitude, Longitude);

        /// <summary>
        /// 市区町村コード（13101 などの5桁）
        /// </summary>
        public int CityCode { get; set; }

        /// <summary>
        /// 集計先の市区町村コード（統計の短いコード 101 → 13101）
        /// </summary>
        public int PrefCityCode => CityCode + Constants.TOKYO_CODE;

        /// <summary>
        /// 住所コード
        /// </summary>
        public string AddressCode { get; set; }

        /// <summary>
        /// 送信日時
        /// </summary>
        public DateTime SendAt { get; set; }

        /// <summary>
        /// 見出し
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 本文
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 緯度
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// 経度
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// ロゴの文字
        /// </summary>
        public string Logo { get; set; }

        /// <summary>
        /// ロゴの地色
        /// </summary>
        public Color LogoBackColor { get; set; }

        /// <summary>
        /// 該当件数
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 元の情報
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 地図の中心からの距離（メートル）
        /// </summary>
        public float Distance { get; set; }

        /// <summary>
        /// 区域の範囲
        /// </summary>
        public Bounds Bounds { get; set; }
    }
}
