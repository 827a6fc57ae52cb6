/*
 * Opens the phone dialer prefilled with a number, returning false when there is no application
 * context or when starting the activity throws.
 */
using System;
using Android.App;
using Android.Content;
using AlreVia.Service;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.DialerService))]
namespace AlreVia.Droid.Service
{
    public class DialerService : IDialer
    {
        public bool Dial(string number)
        {
            var context = Application.Context;
            if (context == null)
            {
                return false;
            }
            // ActionDial only shows the number in the dialer; NewTask is required because the
            // activity is started from the application context, not an activity.
            var intent = new Intent(Intent.ActionDial);
            intent.SetFlags(ActivityFlags.NewTask);
            intent.SetData(Android.Net.Uri.Parse("tel:" + number));
            try
            {
                context.StartActivity(intent);
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
