/*
 * Shows and edits a user's push-notification settings: three receive-area slots and a set of
 * toggles. LoadingAsync fetches the stored settings from "register/device", turns the saved city
 * offsets into names and keeps them in Settings. Each toggle or area change sends an edited clone
 * of Settings to the same endpoint and copies the change back into Settings only after the server
 * accepts it. An accepted area change also rewrites the local DBMyArea table and the slot labels.
 */
using AlreVia.Config;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using AlreVia.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAreaView : StackLayout
    {
        private const string PUSH_AREA_1 = "push_area1";
        private const string PUSH_AREA_2 = "push_area2";
        private const string PUSH_AREA_3 = "push_area3";

        private BaseContentPage Owner { get; set; }
        /// <summary>
        /// Holds the last settings the server confirmed; it stays null until LoadingAsync succeeds,
        /// and both edit handlers clone it.
        /// </summary>
        private SettingsItem Settings { set; get; }

        /// <summary>
        /// Filled by the owner constructor from Functions.GetTokyoCities, while the parameterless
        /// constructor leaves it empty; every name/code lookup searches it.
        /// </summary>
        public List<City> Cities = new List<City>();

        public MyAreaView()
        {
            InitializeComponent();
            SizeChanged += Handle_SizeChanged;
        }

        public MyAreaView(BaseContentPage owner) : this()
        {
            Owner = owner;
            Cities = Functions.GetTokyoCities();
        }

        /// <summary>
        /// Runs once: on the first size change it fixes HeightRequest to the measured height, pins
        /// the view to Start, then unsubscribes itself.
        /// </summary>
        private void Handle_SizeChanged(object sender, EventArgs e)
        {
            (sender as View).HeightRequest = (sender as View).Height;
            (sender as View).VerticalOptions = LayoutOptions.Start;
            (sender as View).SizeChanged -= Handle_SizeChanged;
        }

        public async Task<bool> LoadingAsync()
        {
            string result = await WebRequest.GetAsync(WebRequest.GetUrl("register/device"), new Dictionary<string, string>
            {
                { "user_id", UserSettings.USER_ID }
            });
            // When deserialization fails the method returns false and Settings keeps its earlier
            // value.
            if (WebRequest.DeserializeObject(result, out SettingsItem settings))
            {
                settings.DeviceToken = UserSettings.DEVICE_TOKEN;
                // The OS field is 1 on iOS and 2 on every other platform.
                settings.OS = (Device.RuntimePlatform == Device.iOS) ? 1 : 2;

                string area1 = Translate.Value("SettingReceiveArea1");
                string area2 = Translate.Value("SettingReceiveArea2");
                string area3 = Translate.Value("SettingReceiveArea3");
                // Only the first three stored codes fill slots, and any slot without a code keeps
                // its placeholder text; a stored value c names the city whose Code is c +
                // Constants.TOKYO_CODE.
                foreach (var city in settings.CityCodes.Select((item, index) => new { item, index }))
                {
                    var cityItem = Cities.Where(t => t.Code == (city.item + Constants.TOKYO_CODE)).FirstOrDefault();
                    if (city.index == 0) area1 = cityItem.Name;
                    if (city.index == 1) area2 = cityItem.Name;
                    if (city.index == 2) area3 = cityItem.Name;
                }
                // The label updates are sent to the main thread because this runs after an await.
                Device.BeginInvokeOnMainThread(() =>
                {
                    PushArea1Name.Text = area1;
                    PushArea2Name.Text = area2;
                    PushArea3Name.Text = area3;
                });

                Settings = settings;
                return true;
            }
            return false;
        }

        async void Handle_OnChanged(object sender, ToggledEventArgs e)
        {
            // Toggle events are ignored unless the owner reports IsLoading as true.
            if (!Owner.IsLoading) return;

            SwitchCell toggle = sender as SwitchCell;

            // The property to change is named by the switch's AutomationId and set to 1 or 0 on a
            // clone, so Settings only changes after a successful post.
            SettingsItem info = Settings.Clone();
            PropertyInfo property = typeof(SettingsItem).GetProperty(toggle.AutomationId.ToString());
            property.SetValue(info, (toggle.On) ? 1 : 0);
            info.UserAgent = App.MyDevice.UserAgent;
            info.AppVersion = App.MyDevice.AppVersion;

            if (!WebRequest.CheckResponse(await WebRequest.PostAsync(WebRequest.GetUrl("register/device"), JsonConvert.SerializeObject(info))))
            {
                await Owner.DisplayAlert(Translate.Value("AppName"), Translate.Value("NetworkError"), Translate.Value("OK")).ContinueWith(arg =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The handler is detached while the switch is flipped back, so that
                        // undoing the change does not post again.
                        toggle.OnChanged -= Handle_OnChanged;
                        toggle.On = !toggle.On;
                        toggle.OnChanged += Handle_OnChanged;
                    });
                });
            }
            else property.SetValue(Settings, (toggle.On) ? 1 : 0);
        }

        void Handle_Tapped1(object sender, EventArgs e)
        {
            SelectArea(PUSH_AREA_1, PushArea1Name);
        }

        void Handle_Tapped2(object sender, EventArgs e)
        {
            SelectArea(PUSH_AREA_2, PushArea2Name);
        }

        void Handle_Tapped3(object sender, EventArgs e)
        {
            SelectArea(PUSH_AREA_3, PushArea3Name);
        }

        async void SelectArea(string key, Label label)
        {
            var name = Translate.Value($"SettingReceiveArea{label.AutomationId}");
            // A label still showing its placeholder means an empty slot, so there is no previously
            // chosen city to replace.
            City preselectetText = label.Text == name ? null : Cities.Where(t => t.Name.Equals(label.Text)).FirstOrDefault();
            var myArea = Functions.GetMyAreaCityCodes();
            // The sheet leaves out every city whose code GetMyAreaCityCodes returns, so a city
            // already chosen cannot be picked a second time.
            string selectedText = await Owner.DisplayActionSheet(Translate.Value("SettingReceiveAreaSelect"), Translate.Value("Close"), Translate.Value("Destroy"), Cities.Where(t => !myArea.Contains(t.Code)).Select(t => t.Name).ToArray());
            // && binds tighter than ||, so choosing Destroy is ignored only when the slot is
            // already empty; Destroy on a filled slot goes on to remove it.
            if (string.IsNullOrEmpty(selectedText) || selectedText.Equals(Translate.Value("Close")) || label.Text == name && selectedText.Equals(Translate.Value("Destroy"))) return;

            int cityIndex = 0;
            if (!selectedText.Equals(Translate.Value("Destroy")))
            {
                City city = Cities.Where(t => t.Name.Equals(selectedText)).FirstOrDefault();
                name = city.Name;
                // The server stores offsets from Constants.TOKYO_CODE, not full city codes.
                cityIndex = city.Code - Constants.TOKYO_CODE;
            }

            SettingsItem settingInfo = Settings.Clone();
            settingInfo.UserAgent = App.MyDevice.UserAgent;
            settingInfo.AppVersion = App.MyDevice.AppVersion;
            // An empty slot appends the new offset; a filled slot has its old offset replaced at
            // the same position, or removed when Destroy was chosen.
            if (preselectetText == null) settingInfo.CityCodes.Add(cityIndex);
            else
            {
                int index = settingInfo.CityCodes.IndexOf(settingInfo.CityCodes.Where(t => t == (preselectetText.Code - Constants.TOKYO_CODE)).FirstOrDefault());
                if (!selectedText.Equals(Translate.Value("Destroy"))) settingInfo.CityCodes[index] = cityIndex;
                else settingInfo.CityCodes.RemoveAt(index);
            }
            if (WebRequest.CheckResponse(await WebRequest.PostAsync(WebRequest.GetUrl("register/device"), JsonConvert.SerializeObject(settingInfo))))
            {
                // Settings takes the edited list only after a successful post, and DbReset and
                // App.OnChangeMyArea then run with the committed list.
                Settings.CityCodes = settingInfo.CityCodes;
                DbReset();
                App.OnChangeMyArea();
            }
            else
            {
                await Owner.DisplayAlert(Translate.Value("AppName"), Translate.Value("NetworkError"), Translate.Value("OK"));
            }
        }

        /// <summary>
        /// Clears the table, then writes one row per stored offset with Order 1–3 and the full
        /// code, and refreshes the labels to match. For example, with two offsets slots 1 and 2 get
        /// city names, and slot 3 falls to the else branch and shows its placeholder.
        /// </summary>
        private void DbReset()
        {
            using (var db = new DBMyArea())
            {
                db.Delete();

                List<int> cities = Settings.CityCodes;
                if (cities.Count >= 1)
                {
                    var city = Cities.Where(t => (t.Code == (cities[0] + Constants.TOKYO_CODE))).FirstOrDefault();
                    PushArea1Name.Text = city.Name;
                    db.SaveItem(new MyArea { Order = 1, Name = city.Name, Code = cities[0] + Constants.TOKYO_CODE }, true);
                }
                else
                {
                    // With no offsets all three labels are reset here; the later else branches
                    // reset the same labels again.
                    PushArea1Name.Text = Translate.Value($"SettingReceiveArea1");
                    PushArea2Name.Text = Translate.Value($"SettingReceiveArea2");
                    PushArea3Name.Text = Translate.Value($"SettingReceiveArea3");
                }
                if (cities.Count >= 2)
                {
                    var city = Cities.Where(t => (t.Code == (cities[1] + Constants.TOKYO_CODE))).FirstOrDefault();
                    PushArea2Name.Text = city.Name;
                    db.SaveItem(new MyArea { Order = 2, Name = city.Name, Code = cities[1] + Constants.TOKYO_CODE }, true);
                }
                else
                {
                    PushArea2Name.Text = Translate.Value($"SettingReceiveArea2");
                    PushArea3Name.Text = Translate.Value($"SettingReceiveArea3");
                }
                if (cities.Count == 3)
                {
                    var city = Cities.Where(t => (t.Code == (cities[2] + Constants.TOKYO_CODE))).FirstOrDefault();
                    PushArea3Name.Text = city.Name;
                    db.SaveItem(new MyArea { Order = 3, Name = city.Name, Code = cities[2] + Constants.TOKYO_CODE }, true);
                }
                else PushArea3Name.Text = Translate.Value($"SettingReceiveArea3");
            }
        }
    }
}
