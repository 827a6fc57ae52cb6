/*
 * Patrol history page. It reads every stored location, groups the locations into one record per
 * patrol session, and lists the records newest first. It also shows the user's total time and
 * rank, setting the labels and list on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlreVia.LocalDatabase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    /// <summary>
    /// マイパトロール、自分のパトロール実績と記録の一覧
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPatrolPage : BaseContentPage
    {
        public MyPatrolPage()
        {
            InitializeComponent();
        }

        protected override async Task<bool> LoadingAsync()
        {
            await Task.Delay(0);

            // 端末に保存した位置をパトロールごとにまとめる
            List<PatrolLocation> locations;
            using (var table = new DBPatrolLocation())
            {
                // The rows are materialized inside the using block, so all of them are read before
                // the table is disposed.
                locations = table.GetItems().ToList();
            }
            // Example: points A1 at 10:00, A2 at 10:30 and B1 at 09:00 give two records, with
            // session A (10:00 to 10:30) listed before B.
            var histories = locations
                .GroupBy(p => p.PatrolSession)
                .Select(g => new PatrolHistory(g.OrderBy(p => p.MeasurementAt).ToList()))
                .OrderByDescending(h => h.StartAt)
                .ToList();

            // Point and rank fall back to 0 when no rank item has been loaded.
            var rank = new PatrolViewModel
            {
                MyPoint = App.PatrolRankItem?.Total ?? 0,
                MyRank = App.PatrolRankItem?.TotalRank ?? 0
            };

            Device.BeginInvokeOnMainThread(() =>
            {
                TotalTime.Text = rank.MyTotalTime;
                TotalRank.Text = rank.MyRankText;
                HistoryList.ItemsSource = histories;
                // The empty message shows only when no session has been stored.
                NoHistory.IsVisible = histories.Count == 0;
            });
            return true;
        }

        /// <summary>
        /// パトロール1回分の記録
        /// </summary>
        public class PatrolHistory
        {
            /// <summary>
            /// Points must be non-empty and already sorted by time; First and Last give the start
            /// and end.
            /// </summary>
            public PatrolHistory(List<PatrolLocation> points)
            {
                StartAt = points.First().MeasurementAt;
                EndAt = points.Last().MeasurementAt;
                // 位置のない(0,0)点は距離に含めない
                var positions = points.Where(p => p.Latitude != 0 && p.Longitude != 0).ToList();
                // Sums the legs between consecutive kept points. A point whose latitude or
                // longitude is 0 is dropped, and fewer than two kept points give 0.
                for (int i = 1; i < positions.Count; i++)
                {
                    Distance += GeoMath.GetDistance(positions[i - 1].Latitude, positions[i - 1].Longitude,
                        positions[i].Latitude, positions[i].Longitude, 0);
                }
            }

            public DateTime StartAt { get; }
            public DateTime EndAt { get; }

            /// <summary>
            /// 移動距離(メートル)
            /// </summary>
            public double Distance { get; }

            public string StartTimeLabel => StartAt.ToString("yyyy年MM月dd日 HH:mm") + " 開始";
            public string EndTimeLabel => EndAt.ToString("yyyy年MM月dd日 HH:mm") + " 終了";

            /// <summary>
            /// パトロール時間
            /// </summary>
            public string WatchTime
            {
                get
                {
                    var span = EndAt - StartAt;
                    // Hours come from TotalHours so whole days are not lost: 26h05m gives 26時間05分.
                    return string.Format("{0}時間{1:00}分", Math.Floor(span.TotalHours), span.Minutes);
                }
            }

            public Color SelectedBackgroundColor => Color.White;
        }
    }
}
