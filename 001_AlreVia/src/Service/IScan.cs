using System;

namespace AlreVia.Service
{
    /// <summary>
    /// QRコードスキャン
    /// </summary>
    public interface IScan
    {
        /// <summary>
        ///  起動処理
        /// </summary>
        /// <param name="eventHandler">Event handler.</param>
        void Start(EventHandler eventHandler);
    }
}
