/*
 * Builds a short profile form with three pickers for prefecture of residence, sex and birth year,
 * filled in LoadingAsync while a loading view is shown and then swapped for the main content. On
 * start, the chosen codes are saved to the profile questionnaire, a resource-update popup
 * refreshes resources, and on success the app switches to normal mode. PickerItem pairs a numeric
 * code with display text for all three pickers.
 */
using AlreVia.Items;
using AlreVia.Localization;
using AlreVia.Pages.Shares;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace AlreVia.Pages.Welcome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage3 : BaseContentPage
    {
        public WelcomePage3()
        {
            InitializeComponent();

            // Shows the loading view until LoadingAsync replaces it with the form.
            this.Content = Loading;
        }

        protected override async Task<bool> LoadingAsync()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this.Content = Loading;//続行
            });

            await Task.Delay(250);

            //住居地都道府県
            List<City> prefs = Functions.GetPref();
            // Code 0 with an empty name is the unselected entry, matching the 0 stored on start
            // when nothing is picked.
            List<PickerItem> residenceInterface = new List<PickerItem>() { new PickerItem(0, "") };//未選択
            foreach (var item in prefs)
            {
                var i = new PickerItem(item.Code, item.Name);
                residenceInterface.Add(i);
            }
            Residence.ItemsSource = residenceInterface;
            // Pickers display Name, while Code is the value read back on start.
            Residence.ItemDisplayBinding = new Binding("Name");

            //性別
            List<PickerItem> sexInterface = new List<PickerItem>() { new PickerItem(0, "") };//未選択
            sexInterface.Add(new PickerItem(1, Translate.Value("Male")));
            sexInterface.Add(new PickerItem(2, Translate.Value("Female")));
            sexInterface.Add(new PickerItem(3, Translate.Value("Other")));
            Sex.ItemsSource = sexInterface;
            Sex.ItemDisplayBinding = new Binding("Name");

            //生年
            List<PickerItem> birthInterface = new List<PickerItem>() { new PickerItem(0, "") };//未選択
            // Covers the year from 100 years ago up to, but not including, the year from 5 years
            // ago, giving 95 years after the blank entry.
            for (int i = DateTime.Now.AddYears(-100).Year; i < DateTime.Now.AddYears(-5).Year; i++)
            {
                birthInterface.Add(new PickerItem(i, i.ToString(Translate.Value("YearFormat"))));
            }
            Birth.ItemsSource = birthInterface;
            Birth.ItemDisplayBinding = new Binding("Name");

            Device.BeginInvokeOnMainThread(() =>
            {
                // Reveals the form only after all three pickers have their items.
                this.Content = MainContents;//続行
            });

            return true;
        }

        /// <summary>
        /// スタートへ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Handle_Clicked_Start(object sender, EventArgs e)
        {
            // A null selection counts as 0, the same as choosing the blank entry.
            int r = Residence.SelectedItem == null ? 0 : ((PickerItem)Residence.SelectedItem).Code;
            int s = Sex.SelectedItem == null ? 0 : ((PickerItem)Sex.SelectedItem).Code;
            int b = Birth.SelectedItem == null ? 0 : ((PickerItem)Birth.SelectedItem).Code;
            App.Profiles.UpdateQuestionnaire(pref: r, sex: s, birth: b);

            //更新画面
            var updatePage = new ResourceUpdatePage();
            await this.Navigation.PushPopupAsync(updatePage);

            //リソース更新
            var cts = new CancellationTokenSource();
            // The popup receives the token source and may cancel it; the result is still used
            // afterwards.
            var result = await updatePage.RefreshResources(cts);
            if (cts.IsCancellationRequested)
            {
                System.Diagnostics.Debug.WriteLine("Cancelled Resource Update.");
            }

            // The popup is closed whether the refresh succeeded or not.
            await this.Navigation.PopPopupAsync();

            if (result)
            {
                // Only a successful refresh leaves this page; otherwise the form stays open.
                App.ChangeNormalMode();
            }
        }

        public class PickerItem
        {
            public PickerItem(int code, string name)
            {
                this.Code = code;
                this.Name = name;
            }
            public int Code { get; set; }
            public string Name { get; set; }
        }
    }
}
