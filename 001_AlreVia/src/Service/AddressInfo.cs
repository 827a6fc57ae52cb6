using System.Collections.Generic;

namespace AlreVia.Service
{
    /// <summary>
    /// 連絡先
    /// </summary>
    public class AddressInfo
    {
        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 電話番号
        /// </summary>
        public List<string> PhoneNumber { get; set; } = new List<string>();

        /// <summary>
        /// メールアドレス
        /// </summary>
        public List<string> Email { get; set; } = new List<string>();
    }
}
