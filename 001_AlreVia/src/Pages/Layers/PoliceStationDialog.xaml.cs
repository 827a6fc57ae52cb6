/*
 * Popup dialog for a police station that is set as its BindingContext, offering a phone call
 * through the platform IDialer service or a route to the station in a modal page using the app's
 * theme colours. Both handlers do nothing unless App.Processing.RunPossible() returns true and the
 * BindingContext is a PoliceStationItem.
 */
using System;
using System.Runtime.CompilerServices;
using AlreVia.Service;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using AlreVia.Directions;
using AlreVia.Items;
using AlreVia.Localization;

namespace AlreVia.Pages.Layers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PoliceStationDialog : DialogBase
    {
        
        public PoliceStationDialog() : base(false)
        {
            InitializeComponent();
        }

        async void Handle_Clicked_Tel(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) return;

            if (!(BindingContext is PoliceStationItem dataContext)) return;

            // Hyphens are removed before dialling, so "03-1234-5678" is dialled as "0312345678";
            // an empty result skips the call silently.
            var tel = dataContext.Tel.Replace("-", "");
            if (string.IsNullOrEmpty(tel))
            {
                return;
            }

            var dialer = DependencyService.Get<IDialer>();
            // A false result from Dial shows a localized alert instead.
            if (!dialer.Dial(tel))
            {
                await Application.Current.MainPage.DisplayAlert(
                    Translate.Value("AppName"),
                    Translate.Value("AlertTelCall"),
                    Translate.Value("OK"));
            }
        }

        void Handle_Clicked_Route(object sender, EventArgs e)
        {

            if (!App.Processing.RunPossible()) return;

            if (!(BindingContext is PoliceStationItem dataContext)) return;

            // The popup is closed without animation before the route page is pushed modally.
            Navigation.PopPopupAsync(false);
            var page = new NavigationPage(new RouteNavigationPage(dataContext) { })
            {
                BarBackgroundColor = Constants.ThemeColor,
                BarTextColor = Constants.ThemeTitleColor,
            };
            Navigation.PushModalAsync(page, false);
        }

    }
}
