/*
 * Lets the user name a map location and save it to their stored locations. The constructor takes
 * the coordinates and an order number, and the save handler uses that order to pick between
 * inserting a new record and overwriting an existing one. It then notifies the app and closes the
 * modal page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using AlreVia.Items;
using Xamarin.Essentials;

using AlreVia.LocalDatabase;
using AlreVia.Localization;

namespace AlreVia.Pages
{
    public partial class SettingMyLocationSavePage : BaseContentPage
    {
        int Order;
        double Latitude;
        double Longitude;

        public SettingMyLocationSavePage (int order, string name, double latitude, double longitude)
        {
            InitializeComponent ();
            InputName.Text = name;
            Order = order;
            Latitude = latitude;
            Longitude = longitude;
        }

		async void Handle_Clicked_Save(object sender, System.EventArgs e)
		{
			if (await DisplayAlert (Localization.Translate.Value("AppName"), Localization.Translate.Value("SaveMyAreaExecuteQuestion"), Localization.Translate.Value("OK"),Localization.Translate.Value("Cancel"))) {
				using (var db = new DBMyLocation()) {
					// An Order of 0, or one that matches no stored record, is saved with no Order
					// set and the second argument true; otherwise the record with that Order is
					// replaced.
					if (db.GetItems().ToList().Where(x => x.Order == Order).FirstOrDefault() == null || Order == 0) {
						db.SaveItem(new MyLocation() { Name = InputName.Text, Latitude = Latitude, Longitude = Longitude }, true);
					} else {
						db.SaveItem(new MyLocation() { Order = Order, Name = InputName.Text, Latitude = Latitude, Longitude = Longitude }, false);
					}
					App.OnChangeMyLocation();
				}
				// Choosing Cancel in the alert leaves the page open, so it is dismissed only after
				// a save.
				await Navigation.PopModalAsync(false);
			}
		}
	}
}
