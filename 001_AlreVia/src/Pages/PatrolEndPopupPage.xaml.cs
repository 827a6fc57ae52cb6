/*
 * Patrol-end popup that formats the duration and points into its labels and closes on the close
 * button.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    /// <summary>
    /// パトロール終了、活動時間と獲得ポイントを表示する
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatrolEndPopupPage : PopupPage
    {
        public PatrolEndPopupPage(TimeSpan duration, int point)
        {
            InitializeComponent();
            // Hours come from TotalHours, so 25:02:03 shows 25, 2 and 3, and a duration under an
            // hour shows 0 hours.
            DurationLabel.Text = string.Format("パトロール時間 {0}時間 {1}分 {2}秒",
                Math.Floor(duration.TotalHours).ToString("##0"), duration.Minutes, duration.Seconds);
            PointLabel.Text = string.Format("{0}ポイント獲得しました", point);
        }

        async void Handle_Clicked_Close(object sender, EventArgs e)
        {
            await Navigation.RemovePopupPageAsync(this);
        }
    }
}
