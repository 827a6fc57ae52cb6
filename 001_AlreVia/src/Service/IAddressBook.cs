using System.Threading.Tasks;

namespace AlreVia.Service
{
    /// <summary>
    /// アドレス帳インターフェース
    /// </summary>
    public interface IAddressBook
    {
        /// <summary>
        /// 許可を求める
        /// </summary>
        /// <returns>The request.</returns>
        Task<bool> Request();
        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="pickup">Pickup.</param>
        void Get(AddressPickup pickup);
    }
}
