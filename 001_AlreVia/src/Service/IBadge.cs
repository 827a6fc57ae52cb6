namespace AlreVia.Service
{
    /// <summary>
    /// バッチクリア
    /// </summary>
    public interface IBadge
    {
        /// <summary>
        /// Clears the app icon badge.
        /// </summary>
        void RemoveBadge();
    }
}
