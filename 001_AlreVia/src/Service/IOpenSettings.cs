namespace AlreVia.Service
{
    /// <summary>
    /// 設定アプリオープン
    /// </summary>
    public interface IOpenSettings
    {
        /// <summary>
        /// 端末の設定アプリを起動し、各アプリの設定ページに開きます。(iOSの場合のみ・Androidは端末の設定アプリ)
        /// </summary>
        void OpenSettings();
    }
}
