/*
 * Starts and finishes a patrol from the map page and records where each one began and ended.
 * Starting runs several checks in turn: the App.Processing gate, location permission, a non-zero
 * position fix, user confirmation and an NTP-based clock. Only after these does it set patrol
 * mode, derive PatrolSession from the start time, save a Start record and start the timer.
 * Finishing rechecks time, permission and position, then finds the city code of the fix and posts
 * the floored patrol minutes to summary/patrol. It stores the returned rank, awards points and
 * saves a Finish record. SavePatrol shares PatrolSession and VM.CurrentTime with both paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dawn.Geolocator;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using AlreVia.Config;
using AlreVia.Http;
using AlreVia.IncoPoint;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using AlreVia.Views;
using Newtonsoft.Json;

namespace AlreVia.Pages
{
    /// <summary>
    /// パトロール
    /// </summary>
    public partial class PatrolPage : BaseMapPage
    {
        /// <summary>
        /// パトロール開始ボタン押下時
        /// </summary>
        async void FromStart(object sender, EventArgs e)
        {
            // Leaves at once when App.Processing.RunPossible reports false, so a repeated tap
            // while busy does nothing.
            if (!App.Processing.RunPossible())
            {
                return;
            }
            // Permission is requested only when not already granted, and a second refusal ends
            // with an alert.
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>();
                if (status != PermissionStatus.Granted)
                {
                    await DisplayAlert(string.Empty, "位置情報の権限がありません。", "OK");
                    return;
                }
            }
            // The fix gets a 150 ms timeout, and a null position or a zero latitude or longitude
            // is treated as no fix.
            var position = await CrossLocator.Core.GetPositionAsync(timeout: TimeSpan.FromMilliseconds(150), accuracy: Xamarin.Essentials.GeolocationAccuracy.Medium);
            if (position == null || position.Latitude == 0 || position.Longitude == 0)
            {
                await DisplayAlert(string.Empty, "位置情報を取得できませんでした。", "OK");
                return;
            }
            if (await DisplayAlert(string.Empty, "パトロールを開始します。よろしいですか", "OK", "キャンセル"))
            {
                // A default(DateTime) result means the time could not be read, and nothing has
                // been changed yet at this point.
                DateTime now = Functions.GetJSTWithNTP();
                if (now == default(DateTime))
                {
                    await DisplayAlert(string.Empty, "現在時刻を取得できませんでした。", "OK");
                    return;
                }
                VM.PatrolMode = true;
                // The session string is the start time in Unix time, and it links the location
                // records and the pin Tag to this patrol.
                PatrolSession = Functions.GetUnixTime(now).ToString();
                VM.StartTime = VM.CurrentTime = now;

                // SavePatrol reads VM.CurrentTime, so it must follow the line above; its result is
                // ignored, so the patrol starts even if no record was saved.
                await SavePatrol(PatrolStatus.Start);

                StartTimer();

                await Navigation.PushPopupAsync(new PatrolStartPopupPage());
            }
        }

        /// <summary>
        /// パトロール終了
        /// </summary>
        /// <returns></returns>
        async Task<bool> PatrolFinish()
        {
            bool result = false;
            DateTime now = Functions.GetJSTWithNTP();
            if (now == default(DateTime))
            {
                result = false;
                return result;
            }
            // Measured from VM.StartTime, which was set when the patrol started.
            TimeSpan duration = now - VM.StartTime;
            double totalMinutes = duration.TotalMinutes;

            // GPS権限を所持しているかチェック
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                result = false;
                return result;
            }
            var position = await CrossLocator.Core.GetPositionAsync(timeout: TimeSpan.FromMilliseconds(150), accuracy: Xamarin.Essentials.GeolocationAccuracy.Medium);
            if (position == null || position.Latitude == 0 || position.Longitude == 0)
            {
                result = false;
                return result;
            }

            int cityCode = 0;
            // cityCode stays 0 when no polygon contains the fix; break leaves only the polygon
            // loop, so a match in a later feature or area overwrites an earlier one.
            foreach (var area in BaseMapView.AreaCities)
            {
                foreach (var feature in area.Value)
                {
                    foreach (var polygon in MapUtility.ConvCoordinates2Positions(feature.Geometry.Coordinates))
                    {
                        if (polygon != null && GeoMath.PointInPolygon(polygon.ToArray(), new Xamarin.Forms.GoogleMaps.Position(position.Latitude, position.Longitude, 2000)))
                        {
                            cityCode = int.Parse(feature.Properties.ShortCityCode);
                            break;
                        }
                    }
                }
            }

            // Minutes are floored, so 12.9 minutes gives 12; a negative value, from the clock
            // reading earlier than StartTime, stops here.
            int patrolMinute = (int)Math.Floor(totalMinutes);
            if (patrolMinute < 0)
            {
                result = false;
                return result;
            }

            var dictionary = new Dictionary<string, string>()
            {
                {"user_id", UserSettings.USER_ID },
                {"city_code", cityCode.ToString() },
                {"point", patrolMinute.ToString() },
            };
            // Posts user_id, city_code and point as one JSON object built from the dictionary.
            var json = await Http.WebRequest.PostAsync(Http.WebRequest.GetUrl("summary/patrol", false), JsonConvert.SerializeObject(dictionary));
            // On a failed response this returns false before any points or Finish record are
            // written, so patrol mode stays on.
            if (!Functions.DeserializeObject(json, out PatrolRankItem rankItem))
            {
                result = false;
                return result;
            }
            App.PatrolRankItem = rankItem;

            // The value returned here is the point count shown in the end popup.
            int point = Controller.PointUp("patrol", patrolMinute, true);
            await SavePatrol(PatrolStatus.Finish);

            IsNowLoading = false;
            await UpdatePatrolAsync();
            await Navigation.PushPopupAsync(new PatrolEndPopupPage(duration, point));
            // These values are read from the rank item stored above, after the popup has been
            // pushed.
            VM.MyPoint = App.PatrolRankItem.Total;
            VM.MyRank = App.PatrolRankItem.TotalRank;
            // Patrol mode is cleared last, only after the server call, the save and the refresh
            // have all completed.
            ClearPatrolMode();
            result = true;
            return result;
        }

        /// <summary>
        /// 位置情報を保存する
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        async Task<bool> SavePatrol(PatrolStatus status)
        {
            // Without permission, the record is still saved with 0,0 coordinates; with permission
            // but no fix, nothing is saved and false is returned.
            double latitude = 0.0, longitude = 0.0;
            PermissionStatus permission = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>();
            if (permission == PermissionStatus.Granted)
            {
                var position = await CrossLocator.Core.GetPositionAsync(timeout: TimeSpan.FromMilliseconds(150), accuracy: Xamarin.Essentials.GeolocationAccuracy.Medium);
                if (position == null || position.Latitude == 0 || position.Longitude == 0)
                {
                    return false;
                }
                latitude = position.Latitude;
                longitude = position.Longitude;
            }
            // The record's time comes from VM.CurrentTime, not from the position reading.
            DateTime measurementAt = VM.CurrentTime;
            using (var table = new DBPatrolLocation())
            {
                table.SaveItem(new PatrolLocation
                {
                    Status = status,
                    PatrolSession = PatrolSession,
                    MeasurementAt = measurementAt,
                    Latitude = latitude,
                    Longitude = longitude,
                });
            }

            // Only a Start record adds a pin here; the pin is tagged with PatrolSession and added
            // through Device.BeginInvokeOnMainThread.
            if (status == PatrolStatus.Start)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Map.Pins.Add(new Xamarin.Forms.GoogleMaps.Pin()
                    {
                        Type = PinType.Place,
                        Label = measurementAt.ToString("yyyy年MM月dd日 HH:mm:ss"),
                        Address = Localization.Translate.Value("PatrolLocationStatus" + (int)status),
                        Position = new Xamarin.Forms.GoogleMaps.Position(latitude, longitude, 2000),
                        Icon = BitmapDescriptorFactory.FromBundle($"ic_map_history{(int)status}"),
                        Anchor = status == PatrolStatus.InProgress ? new Point(0.5, 0.5) : new Point(0.5, 1),
                        Tag = PatrolSession,
                        ZIndex = status == PatrolStatus.InProgress ? 1 : 99,
                    });
                });
            }
            // True means a PatrolLocation row was written.
            return true;
        }
    }
}
