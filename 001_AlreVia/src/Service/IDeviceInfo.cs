namespace AlreVia.Service
{
    /// <summary>
    /// デバイス情報インターフェース
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// Returns the platform device details.
        /// </summary>
        DeviceInfo Get();
    }
}
