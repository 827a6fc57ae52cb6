using System.Globalization;

namespace AlreVia.Service
{
    /// <summary>
    /// アプリケーションが稼働している端末の情報（各プラットフォームの IDeviceInfo が作る）
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// OSとバージョン（例 "Android10"）
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// アプリのバージョン
        /// </summary>
        public string AppVersion { get; private set; }

        /// <summary>
        /// アプリのビルド番号
        /// </summary>
        public string AppBuild { get; private set; }

        /// <summary>
        /// 通信に使うユーザーエージェント
        /// </summary>
        public string UserAgent { get; private set; }

        /// <summary>
        /// 画面密度
        /// </summary>
        public float Density { get; private set; }

        /// <summary>
        /// 画面密度に合う画像の名前（例 "drawable-xxhdpi"）
        /// </summary>
        public string DensityString { get; private set; }

        /// <summary>
        /// 画面の幅
        /// </summary>
        public float Width { get; private set; }

        /// <summary>
        /// 画面の高さ
        /// </summary>
        public float Height { get; private set; }

        /// <param name="packageName">パッケージ名</param>
        /// <param name="deviceId">端末の種類</param>
        /// <param name="version">OSとバージョン</param>
        /// <param name="model">機種名</param>
        /// <param name="appVersion">アプリのバージョン</param>
        /// <param name="appBuild">アプリのビルド番号</param>
        /// <param name="uuid">端末の識別子</param>
        /// <param name="userAgent">ユーザーエージェント</param>
        /// <param name="density">画面密度</param>
        /// <param name="densityString">画面密度に合う画像の名前</param>
        /// <param name="width">画面の幅</param>
        /// <param name="height">画面の高さ</param>
        /// <param name="culture">言語</param>
        public DeviceInfo(string packageName, int deviceId, string version, string model, string appVersion, string appBuild, string uuid, string userAgent, float density, string densityString, float width, float height, CultureInfo culture)
        {
            Version = version;
            AppVersion = appVersion;
            AppBuild = appBuild;
            UserAgent = userAgent;
            Density = density;
            DensityString = densityString;
            Width = width;
            Height = height;
        }
    }
}
