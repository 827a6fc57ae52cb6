using System.Collections.Generic;
using AlreVia.Items;

namespace AlreVia.Service
{
    /// <summary>
    /// 配信
    /// </summary>
    public interface IDeliveredNotifications
    {
        /// <summary>
        /// 送信データをリスト化
        /// </summary>
        /// <returns>The get.</returns>
        List<SendMessage> Get();
    }
}
