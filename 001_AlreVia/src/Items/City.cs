namespace AlreVia.Items
{
    /// <summary>
    /// 都道府県・市区町村（area/list.tsv）
    /// </summary>
    public class City
    {
        /// <summary>
        /// コード（都道府県は 13000 未満、都内の市区町村は 13101 などの5桁）
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}
