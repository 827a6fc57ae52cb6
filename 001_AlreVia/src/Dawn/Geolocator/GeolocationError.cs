namespace Dawn.Geolocator
{
    /// <summary>
    /// Geo locationエラー
    /// </summary>
    public enum GeolocationError
    {
        /// <summary>
        /// 指定位置が取得できない場合
        /// </summary>
        PositionUnavailable,

        /// <summary>
        /// アプリ側で位置情報の使用が許されていない場合
        /// </summary>
        Unauthorized
    }
}
