/*
 * Lets shared code pick a contact from the Android address book. Request checks contacts read
 * permission and asks for it if needed. Get stores the caller's pickup object in a static field
 * and starts ContactAccessActivity as a new task; that activity later calls OnSelected, which
 * passes the chosen contact to the stored pickup. Since the field is static, a second Get replaces
 * the pending pickup.
 */
using System;
using System.Threading.Tasks;
using AlreVia.Droid.Service.AddressBook;
using AlreVia.Service;
using Xamarin.Essentials;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.App;
using Android.OS;
using Android.Locations;
using Android.Gms.Tasks;
using Uri = Android.Net.Uri;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.AddressBook.AddressBookService))]
namespace AlreVia.Droid.Service.AddressBook
{
    public class AddressBookService : IAddressBook
    {
        private static AddressPickup Pickup;
        public async Task<bool> Request()
        {
            try
            {
                PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.ContactsRead>();
                if (status != PermissionStatus.Granted)
                {
                    // The user is prompted only when permission is not already granted; any
                    // exception counts as not granted.
                    status = await Permissions.RequestAsync<Permissions.ContactsRead>();
                }
                if (status == PermissionStatus.Granted)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public void Get(AddressPickup pickup)
        {
            Pickup = pickup;
            var context = Android.App.Application.Context;
            Intent intent = new Intent(context, typeof(ContactAccessActivity));
            // The application context is not an activity, so starting an activity from it needs
            // the new task flag.
            intent.SetFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        /// <summary>
        /// Relies on Get having stored a pickup first.
        /// </summary>
        public static void OnSelected(AddressInfo addressInfo)
        {
            Pickup.Selected(addressInfo);
        }
    }
}
