/*
 * Platform hook that sets the status bar color; a light status bar is the default.
 */
using Xamarin.Forms;

namespace AlreVia.Service
{
    /// <summary>
    /// ステータスバー
    /// </summary>
    public interface IStatusBar
    {
        void SetColorTheme(Color color, bool isLightStatusBar = true);
    }
}
