/*
 * Lets the user choose a location by panning a map, then saves or removes it. The parameterless
 * constructor is for a new entry: it hides the remove button and centers the camera on the
 * device's last known position, or on fixed constant coordinates if that lookup fails. The
 * MyLocation constructor restores that entry's Order, Name and position for editing. Next hands
 * Order, Name and the map's center to the save page. Remove deletes the stored entry matching
 * Order, and address search moves the camera to a geocoded result.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;
using FFImageLoading.Forms;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using AlreVia.Http;
using AlreVia.Localization;
using AlreVia.Views;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingMyLocationPage : BaseContentPage
    {
        /// <summary>
        /// Order stays 0 and Name empty for a new entry, because only the MyLocation constructor
        /// sets them. Both are passed to the save page, and Order also selects the record to
        /// delete.
        /// </summary>
        private int Order = 0;
        private string Name = "";

        public SettingMyLocationPage()
        {
            InitializeComponent();

            InitializeMap();

            Buttons.ColumnSpacing = 0;

            // Without a saved entry there is nothing to remove, so Next is moved to column 0 and
            // spans both columns to fill the button row.
            RemoveButton.IsVisible = false;
            Grid.SetColumn(NextButton, 0);
            Grid.SetColumnSpan(NextButton, 2);

            // The lookup blocks on Result, so it runs off the UI thread. Each camera assignment is
            // marshalled back to the main thread.
            Task.Run(() =>
            {
                var location = Functions.GetLastKnownLocation().Result;
                if (!location.IsError)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Map.InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(new Position(location.Latitude, location.Longitude), 15);
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Map.InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(new Position(Constants.LATITUDE, Constants.LONGITUDE), 15);
                    });
                }
            });
        }

        public SettingMyLocationPage(MyLocation myLocation)
        {
            InitializeComponent();

            InitializeMap();

            Order = myLocation.Order;
            Name = myLocation.Name;

            // Uses the same zoom level 15 as a new entry, applied directly because no lookup is
            // needed.
            Map.InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(new Position(myLocation.Latitude, myLocation.Longitude), 15);
        }

        private void InitializeMap()
        {
            // Only checks the permission and never requests it. Blocking on Result makes the map
            // settings apply before the constructor continues.
            var status = Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>().Result;
            Map.MyLocationEnabled = (status == PermissionStatus.Granted);
            Map.UiSettings.MyLocationButtonEnabled = false;
            Map.UiSettings.ZoomControlsEnabled = false;
            Map.UiSettings.RotateGesturesEnabled = false;
            Map.IsIndoorEnabled = false;

            // The built-in my-location button is disabled above, so this page's own LocationButton
            // appears only when permission is granted.
            LocationButton.IsVisible = (status == PermissionStatus.Granted);
        }

        // 「次へ」ボタンタップ時
        private void Handle_Clicked_Next(object sender, EventArgs e)
        {
            // 処理中は不可
            if (!App.Processing.RunPossible()) return;

            // The chosen point is the camera target, which is the center of the visible map.
            Navigation.PushAsync(new SettingMyLocationSavePage(Order, Name, Map.CameraPosition.Target.Latitude, Map.CameraPosition.Target.Longitude));
        }

        // 「削除する」ボタンタップ時
        private async void Handle_Clicked_Remove(object sender, EventArgs e)
        {
            // 処理中は不可
            if (!App.Processing.RunPossible()) return;

            var result = await DisplayAlert(Translate.Value("AppName"), Translate.Value("RemoveMyAreaExecuteQuestion"), Translate.Value("OK"), Translate.Value("Cancel"));
            if (!result) return;

            using (DBMyLocation db = new DBMyLocation())
            {
                var list = db.GetItems().ToList();

                // Uses the first stored item whose Order matches. If none matches, a failure alert
                // is shown and the page stays open instead of popping.
                var item = list.Where(x => x.Order == Order).FirstOrDefault();
                if (item != null)
                {
                    db.Delete(item.Order);

                    // Called only after a matching item has been deleted.
                    App.OnChangeMyLocation();
                }
                else
                {
                    await DisplayAlert(Translate.Value("AppName"), Translate.Value("RemoveMyAreaExecuteQuestionFailure"), Translate.Value("OK"));
                    return;
                }
            }

            // 前画面へ戻る
            await Navigation.PopModalAsync(false);
        }

        // 検索確定時
        private async void Handle_Entry_Completed(object sender, EventArgs e)
        {
            string address = Search.Text;

            if (string.IsNullOrEmpty(address))
            {
                await DisplayAlert(Translate.Value("AppName"), Translate.Value("CheckNGAddress"), Translate.Value("OK"));
                return;
            }

            string url = Constants.GEOCODING_URL + "?address=" + address + "&components=country:JP&key=" + Constants.API_KEY;
            string result = await WebRequest.GetAsync(url);

            // The camera moves only if the response passes CheckResponse, deserializes, and has
            // Status "OK". Every other path falls through to the error alert below.
            if (WebRequest.CheckResponse(result) && WebRequest.DeserializeObject(result, out GeocodeItems item))
            {
                if (item.Status == "OK")
                {
                    // Only the first geocoding result is used, even if the address matches several
                    // places.
                    var geoResult = item.Results.FirstOrDefault();

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Map.MoveCamera(CameraUpdateFactory.NewPositionZoom(new Position(geoResult.Geometry.Location.Lat, geoResult.Geometry.Location.Lng), 15));
                    });
                    return;
                }
            }

            await DisplayAlert(Translate.Value("AppName"), Translate.Value("CheckNGLoadAddress"), Translate.Value("OK"));
        }
    }
}
