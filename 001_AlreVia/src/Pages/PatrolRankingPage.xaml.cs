/*
 * Shows a list of cities ranked over one of four periods, chosen with a segmented control. The
 * constructor stores the ranking array. Each segment change turns every entry into a private view
 * model holding that period's rank and points, sorts the rows by rank, and passes them to the list
 * on the main thread. The footer appears when there is nothing to show. The view model works out
 * the rank badge's colors and font size from the rank.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatrolRankingPage : BaseContentPage
    {
        Items.PatrolRankCityItem[] Ranks;

        public PatrolRankingPage(Items.PatrolRankCityItem[] ranks)
        {
            InitializeComponent();

            // Segment_ValueChanged checks this for null, so a null array leaves the list
            // untouched.
            Ranks = ranks;
        }

        protected override async System.Threading.Tasks.Task<bool> LoadingAsync()
        {
            // Nothing is loaded here; the data arrives through the constructor.
            return await System.Threading.Tasks.Task.FromResult(true);
        }

        void Segment_ValueChanged(object sender, EventArgs e)
        {
            if (Ranks == null)
                return;

            ViewModel[] activities = null;

            // A selected index outside 0 to 3 leaves activities null, which clears the list and
            // shows the footer.
            switch (Segment.SelectedSegment)
            {
                case 0:
                    // For example, daily ranks 3, 1, 2 become rows ordered 1, 2, 3. OrderBy is
                    // stable, so tied ranks keep their input order.
                    activities = Ranks.Select(p => new ViewModel { CityCode = p.CityCode, CityName = p.CityName, Rank = p.DailyRank, Point = p.Daily }).OrderBy(x => x.Rank).ToArray();
                    break;

                case 1:
                    activities = Ranks.Select(p => new ViewModel { CityCode = p.CityCode, CityName = p.CityName, Rank = p.WeeklyRank, Point = p.Weekly }).OrderBy(x => x.Rank).ToArray();
                    break;

                case 2:
                    activities = Ranks.Select(p => new ViewModel { CityCode = p.CityCode, CityName = p.CityName, Rank = p.MonthlyRank, Point = p.Monthly }).OrderBy(x => x.Rank).ToArray();
                    break;

                case 3:
                    activities = Ranks.Select(p => new ViewModel { CityCode = p.CityCode, CityName = p.CityName, Rank = p.TotalRank, Point = p.Total }).OrderBy(x => x.Rank).ToArray();
                    break;
            }

            // Both UI properties are set inside this callback so the assignments run on the main
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                ListView.ItemsSource = activities;

                ListFooter.IsVisible = activities == null || activities.Count() == 0;
            });
        }

        class ViewModel
        {
            public int CityCode { get; set; }
            public string CityName { get; set; }
            public int Rank { get; set; }
            public int Point { get; set; }
            public string Message
            {
                get
                {
                    // The localized format string gets Point in place of its placeholder.
                    return string.Format(Localization.Translate.Value("RankMessage"), Point);
                }
            }
            public Color IconColor
            {
                get
                {
                    // Ranks 1 to 3 get their own badge colors, and any other rank, including 0 or
                    // a negative one, falls back to sky blue.
                    switch (Rank)
                    {
                        case 1:
                            return Color.FromHex("#C9B037");

                        case 2:
                            return Color.FromHex("#D7D7D7");

                        case 3:
                            return Color.FromHex("#AD8A56");
                    }

                    return Color.SkyBlue;
                }
            }
            public Color IconTextColor
            {
                get
                {
                    // Only rank 2 uses black text; every other rank uses white.
                    switch (Rank)
                    {
                        case 1:
                            return Color.White;

                        case 2:
                            return Color.Black;

                        case 3:
                            return Color.White;
                    }

                    return Color.White;
                }
            }
            public double IconFontSize
            {
                get
                {
                    // Ranks of two or more digits get a smaller font, so rank 9 uses 14 and rank
                    // 10 uses 12.
                    return Rank >= 10 ? 12 : 14;
                }
            }
        }
    }
}
