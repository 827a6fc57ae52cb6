/*
 * Shows city activity rankings either as a list or as a map layer, switched by a segment control,
 * with term buttons choosing the daily, weekly, monthly or total figures. The constructor fills
 * the list with daily ranks and sets the starting camera, and LoadingAsync then sets up the map
 * controls and centres on the user when location permission is already granted. When the segment
 * is first moved off 0, a PatrolActivityLayer is built on the shared Map and VM behind a loading
 * popup. After that, segment and term changes only ask the existing layer to change term. ClearAll
 * empties the map overlays and the layer.
 */
using System;
using System.Linq;
using AlreVia.Items;
using AlreVia.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlreVia.Pages
{
    public partial class CityActivityPage : BaseContentPage
    {
        /// <summary>
        /// Shared with the PatrolActivityLayer; SelectedSegment picks list or map and SelectedTerm
        /// picks the period.
        /// </summary>
        private CityActivityViewModel VM;
        /// <summary>
        /// Kept so the list can be rebuilt for each term; when null, ChangeRankList returns false
        /// and leaves the list unchanged.
        /// </summary>
        private PatrolRankCityItem[] Ranks;

        public Pages.Patrol.PatrolLayer.PatrolActivityLayer PatrolActivityLayer {get; set;}

        /// <summary>
        /// Replaced on every OpenPatrolActivityLayer call, so this field always refers to the popup
        /// that call must remove.
        /// </summary>
        PopupLoadingPage PopLoadingPage = new PopupLoadingPage("情報取得中....");

        /// <summary>
        /// Stays false until the first switch to the map has gone through OpenPatrolActivityLayer.
        /// </summary>
        bool isLoadPolygon;
        double cityZoom = 10;

        public CityActivityPage(PatrolRankCityItem[] ranks)
        {
            InitializeComponent();
            BindingContext = VM = new CityActivityViewModel();

            Ranks = ranks;
            // Uses daily figures, matching term 1, sorted ascending so rank 1 comes first; if
            // ranks is null, the ?. makes activities null.
            RankViewModel[] activities = Ranks?.Select(p => new RankViewModel { CityCode = p.CityCode, CityName = p.CityName, Rank = p.DailyRank, Point = p.Daily }).OrderBy(x => x.Rank).ToArray();

            Device.BeginInvokeOnMainThread(() =>
            {
                ListView.ItemsSource = activities;
                // The footer shows for both a null and an empty list.
                ListFooter.IsVisible = activities == null || activities.Count() == 0;
            });

            // The camera starts at the constant position with zoom 10 until LoadingAsync moves it
            // to the user's location.
            Map.InitialCameraUpdate = Xamarin.Forms.GoogleMaps.CameraUpdateFactory.NewCameraPosition(
                new Xamarin.Forms.GoogleMaps.CameraPosition(
                    new Xamarin.Forms.GoogleMaps.Position(Constants.LATITUDE, Constants.LONGITUDE, 2000), cityZoom));
        }

        protected override async System.Threading.Tasks.Task<bool> LoadingAsync()
        {
            // Only checks the permission and never requests it, so without an earlier grant the
            // map stays at its starting position.
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            bool isLocationEnabled = status == PermissionStatus.Granted;
            Device.BeginInvokeOnMainThread(() =>
            {
                Map.MyLocationEnabled = isLocationEnabled;

                Map.UiSettings.MyLocationButtonEnabled = false;
                Map.UiSettings.CompassEnabled = true;
                Map.UiSettings.ZoomControlsEnabled = false;
                Map.UiSettings.RotateGesturesEnabled = false;
            });

            if (isLocationEnabled)
            {
                var position = await Map.GetMyLocation();
                // A 0,0 result counts as no fix, so the page still loads and keeps the initial
                // camera.
                if (position.IsError || (position.Latitude == 0.0 && position.Longitude == 0.0))
                {
                    return true;
                }

                await System.Threading.Tasks.Task.Delay(500);
                Device.BeginInvokeOnMainThread(() =>
                {
                    Map.MoveCamera(Xamarin.Forms.GoogleMaps.CameraUpdateFactory.NewCameraPosition(
                        new Xamarin.Forms.GoogleMaps.CameraPosition(position, cityZoom)));
                });
            }
            return true;
        }

        private async void Segment_ValueChanged(object sender, SegmentSelectEventArgs e)
        {
            if (Segment == null || VM == null)
            {
                return;
            }

            // Segment 0 is the ranking list; any other value shows the map layer.
            VM.SelectedSegment = Segment.SelectedSegment;
            if (VM.SelectedSegment == 0)
            {
                ChangeRankList();
            }
            else
            {
                if (isLoadPolygon)
                {
                    ChangePolygonTerm(VM.SelectedTerm);
                }
                else
                {
                    MapLayerEventArgs selectArgs = new MapLayerEventArgs(false, VM.SelectedTerm, "", "");
                    await OpenPatrolActivityLayer(null, selectArgs);
                    // Set after the await whatever OpenPatrolActivityLayer returned, so later map
                    // selections go straight to ChangePolygonTerm.
                    isLoadPolygon = true;
                }
            }
        }

        private void Handle_Clicked_Term(object sender, System.EventArgs e)
        {
            // Taps are ignored while App.Processing reports that work is already running.
            if (!App.Processing.RunPossible())
            {
                return;
            }
            Button btn = sender as Button;
            int term = int.Parse(btn.ClassId);
            // Tapping the term that is already selected leaves the list and map as they are.
            if (VM.SelectedTerm == term)
            {
                return;
            }
            VM.SelectedTerm = term;

            foreach (var obj in Activities.Children)
            {
                // Restyles every child of Activities so that only the tapped button keeps
                // SelectedStyle.
                obj.Style = obj == btn ? SelectedStyle : BaseStyle;
            }

            if (VM.SelectedSegment == 0)
            {
                ChangeRankList();
            }
            else
            {
                ChangePolygonTerm(VM.SelectedTerm);
            }
        }

        private bool ChangeRankList()
        {
            if (Ranks == null)
            {
                return false;
            }

            RankViewModel[] activities = null;
            // Terms map as 1 daily, 2 weekly, 3 monthly, 4 total; each case pairs a rank field
            // with its matching point field.
            switch (VM.SelectedTerm)
            {
                case 1:
                    activities = Ranks?.Select(p => new RankViewModel { CityCode = p.CityCode, CityName = p.CityName, Rank = p.DailyRank, Point = p.Daily }).OrderBy(x => x.Rank).ToArray();
                    break;
                case 2:
                    activities = Ranks?.Select(p => new RankViewModel { CityCode = p.CityCode, CityName = p.CityName, Rank = p.WeeklyRank, Point = p.Weekly }).OrderBy(x => x.Rank).ToArray();
                    break;
                case 3:
                    activities = Ranks?.Select(p => new RankViewModel { CityCode = p.CityCode, CityName = p.CityName, Rank = p.MonthlyRank, Point = p.Monthly }).OrderBy(x => x.Rank).ToArray();
                    break;
                case 4:
                    activities = Ranks?.Select(p => new RankViewModel { CityCode = p.CityCode, CityName = p.CityName, Rank = p.TotalRank, Point = p.Total }).OrderBy(x => x.Rank).ToArray();
                    break;
                default:
                    break;
            }
            // After ordering, this is the lowest rank, e.g. ranks 3, 1, 2 give the rank-1 entry.
            var firstItem = activities.FirstOrDefault();

            Device.BeginInvokeOnMainThread(() =>
            {
                ListView.ItemsSource = activities;
                ListFooter.IsVisible = activities == null || activities.Count() == 0;
                if(firstItem != null)
                {
                    // Brings the top-ranked entry into view without animation so a new term
                    // doesn't keep the old scroll position.
                    ListView.ScrollTo(firstItem, ScrollToPosition.Center, false);
                }
            });
            return true;
        }

        private void ChangePolygonTerm(int selectedTerm)
        {
            // Relies on PatrolActivityLayer already having been created by
            // OpenPatrolActivityLayer.
            PatrolActivityLayer.ChangeTerm();
        }

        private async System.Threading.Tasks.Task<bool> OpenPatrolActivityLayer(object sender, MapLayerEventArgs e)
        {
            PopLoadingPage = new PopupLoadingPage("情報取得中....");
            await Application.Current.MainPage.Navigation.PushPopupAsync(PopLoadingPage);

            bool result = true;
            try
            {
                if (PatrolActivityLayer == null)
                {
                    // Built once with this page's Map and VM, then reused for later term changes
                    // and ClearAll.
                    PatrolActivityLayer = new Pages.Patrol.PatrolLayer.PatrolActivityLayer(Map, VM);
                }
                PatrolActivityLayer.SetActivityLayer();
            }
            catch (Exception)
            {
                // Any exception from creating or setting the layer becomes a false result, and the
                // popup is still removed in finally.
                result = false;
            }
            finally
            {
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Posted to the main thread and not awaited, so the method can return
                        // before the popup has closed.
                        Navigation.RemovePopupPageAsync(PopLoadingPage);
                    });
                });
            }

            return result;
        }

        void ClearAll(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Posted to the main thread, so the layer cleanup below may run before these
                // collections are cleared.
                Map.Circles.Clear();
                Map.Polylines.Clear();
                Map.Polygons.Clear();
                Map.Pins.Clear();
            });

            PatrolActivityLayer?.ClearPatrolActivityLayer();
        }
    }
}
