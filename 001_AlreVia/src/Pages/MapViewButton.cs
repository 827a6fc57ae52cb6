/*
 * Round map button that exposes the inherited Text under the name Title; reading or setting either
 * one changes the same value.
 */
namespace AlreVia.Pages
{
    /// <summary>
    /// 地図の丸ボタン(PatrolMapViewButtonにタイトルを付けたもの)
    /// </summary>
    public class MapViewButton : PatrolMapViewButton
    {
        /// <summary>
        /// ボタンの文字
        /// </summary>
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
