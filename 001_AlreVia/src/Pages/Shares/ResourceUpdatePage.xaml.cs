/*
 * Popup page that refreshes downloaded map data and registers the device on first use, filling a
 * progress bar as it goes. RefreshResources reads the server's map revision, and if the stored
 * area revision differs it downloads the zipped area data, extracts it, removes the zip and
 * records the new revision. Then, when no user ID is stored, it posts default settings with the
 * saved areas, sends the questionnaire and keeps the returned ID. Each stage moves the bar through
 * UpdateIndicator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlreVia.Http;
using AlreVia.Config;
using AlreVia.Items;
using AlreVia.LocalDatabase;

namespace AlreVia.Pages.Shares
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourceUpdatePage : PopupPage
    {
        /// <summary>
        /// Set only when the area data has to be downloaded.
        /// </summary>
        private WebRequestDownloadWithProgress DownloadProgress;

        public ResourceUpdatePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns true only if every stage succeeds. Any failed stage or thrown exception returns
        /// false, and work already done, such as extracted files or an updated revision, stays in
        /// place.
        /// </summary>
        public async Task<bool> RefreshResources(CancellationTokenSource cts)
        {
            try
            {
                UpdateIndicator(0);

                RevisionMap mapInfo;
                // A bad or unparsable revision reply stops the refresh before any file is touched.
                if (!Functions.DeserializeObject(await WebRequest.GetAsync(WebRequest.GetUrl("map/timestamp.json")), out mapInfo))
                {
                    return false;
                }

                UpdateIndicator(10);

                if (Revision.TOKYO_CITY_AREA != mapInfo.Area.ToString())
                {
                    App.FileService.CreateDirectory("area");
                    string destinationFilePath = App.FileService.CreatePathToFile("area", "tokyo.zip");
                    DownloadProgress = new WebRequestDownloadWithProgress(WebRequest.GetAcceselUrl("map/area/tokyo.zip"), destinationFilePath);
                    DownloadProgress.ProgressChanged += ((long? totalFileSize, long totalBytesDownloaded, double? progressPercentage) =>
                    {
                        // Maps the download's 0-100 onto 0-65 of the bar; for example, 50% gives
                        // 32.5, which the int cast truncates to 32.
                        var percent = (int)(progressPercentage * 0.65);
                        this.UpdateIndicator(percent);
                    });
                    if (await DownloadProgress.StartDownload())
                    {
                        // The revision is recorded only after extraction and zip removal, so a
                        // failure here leaves the old revision and the next call downloads again.
                        App.FileService.ExtractZipFile(destinationFilePath, App.FileService.CreatePathToFile("area", ""));
                        App.FileService.DeleteFile("area", "tokyo.zip");

                        Revision.UpdateCityArea(mapInfo.Area.ToString());
                    }
                    else
                    {
                        return false;
                    }
                }

                UpdateIndicator(80);

                if (string.IsNullOrEmpty(UserSettings.USER_ID))
                {
                    List<MyArea> items = null;
                    using (DBMyArea my_area = new DBMyArea())
                    {
                        // ToList reads every row before the database object is disposed.
                        items = my_area.GetItems().ToList();
                    }

                    var json = JsonConvert.SerializeObject(new SettingsItem()
                    {
                        PushEnable = 1,
                        Robber = 1,
                        Snatcher = 1,
                        PhantomKiller = 1,
                        SuspiciousPerson = 1,
                        PhoneFraud = 1,
                        UserID = "",
                        OS = Device.RuntimePlatform == Device.iOS ? 1 : 2,
                        UserAgent = App.MyDevice.UserAgent,
                        Lang = "ja",
                        AppVersion = App.MyDevice.AppVersion,
                        DeviceToken = "",
                        CityCodes = items.Select(t => (t.Code - Constants.TOKYO_CODE)).ToList()
                    });
                    SettingsItem user;
                    if (!Functions.DeserializeObject(await WebRequest.PostAsync(WebRequest.GetUrl("register/device"), json), out user))
                    {
                        return false;
                    }

                    if(!await App.Profiles.SendQuestionnaire(user.UserID))
                    {
                        return false;
                    }

                    // The ID is stored only after registration and the questionnaire both succeed,
                    // so a failure repeats registration on the next call.
                    UserSettings.ChangeUserId(user.UserID);
                }

                UpdateIndicator(100);

                return true;
            }
            catch (System.OperationCanceledException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Callers cannot await an async void method, so the trailing delay does not slow
        /// RefreshResources.
        /// </summary>
        private async void UpdateIndicator(int progressPercentage)
        {
            Device.BeginInvokeOnMainThread(new Action(() =>
            {
                // Bar width is the fraction of the layout; for example, 80 gives 0.8.
                AbsoluteLayout.SetLayoutBounds(Indicator, new Rectangle(0, 0, progressPercentage / 100.0, 1.0));
            }));

            await Task.Delay(250);
        }
    }
}
