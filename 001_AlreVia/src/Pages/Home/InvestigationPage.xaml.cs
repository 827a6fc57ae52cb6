/*
 * Displays an investigation item that is supplied as the page's BindingContext and handles two
 * taps on it. On load, LoadingAsync reports the page to IncoPoint.Controller.PointUp. The phone
 * tap asks for confirmation and then dials the item's police number through the platform IDialer
 * service. The movie tap opens a MoviePage for the tapped label.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using AlreVia.Views;

namespace AlreVia.Pages.Home
{
    public partial class InvestigationPage : BaseContentPage
    {
        public InvestigationPage()
        {
            InitializeComponent();
        }

        protected override async Task<bool> LoadingAsync()
        {
            // Nothing is awaited here, so the method runs synchronously and always reports success
            // after the call.
            IncoPoint.Controller.PointUp(nameof(InvestigationPage), 1, false);
            return true;
        }

        /// <summary>
        /// 電話番号
        /// </summary>
        async void Handle_Clicked(object sender, EventArgs e)
        {
            // If BindingContext is not an InvestigationItem, callItem is null and reading
            // PoliceStation in the next line throws.
            var callItem = this.BindingContext as Items.InvestigationItem;
            var action = await DisplayAlert($"{Localization.Translate.Value("Confirm")}", $"{string.Format(Localization.Translate.Value("QuestionCallFormat"), callItem.PoliceStation)}", $"{Localization.Translate.Value("Call")}", $"{Localization.Translate.Value("Cancel")}");
            if (action == true)
            {
                // 電話をかける
                var isAvailable = Xamarin.Forms.DependencyService.Get<Service.IDialer>().Dial(callItem.PoliceTel);
                // Dial returning false means the call could not be placed, so a second alert
                // naming the station is shown.
                if (isAvailable == false)
                {
                    // 電話を発信できません
                    await DisplayAlert($"{Localization.Translate.Value("AppName")}", $"{string.Format(Localization.Translate.Value("AlertTelCall"), callItem.PoliceStation)}", $"{Localization.Translate.Value("OK")}");
                }
            }
        }

        void Handle_Movie_Clicked(object sender, EventArgs e)
        {
            // The tapped label's ClassId selects the movie; a sender of any other type leaves lbl
            // null.
            var lbl = sender as ClickableLabel;
            var page = new MoviePage(lbl.ClassId)
            {
                Title = "動画"
            };
            // The push is not awaited, so the handler returns before navigation finishes.
            Navigation.PushAsync(page);
        }
    }
}
