/*
 * Opens the system contact picker and turns the chosen contact into an AddressInfo for the address
 * book service. After the picker returns OK with a contact URI, it reads the display name, then
 * collects every phone number and email for that contact id from the phone and email data tables,
 * hands the result to AddressBookService.OnSelected and closes itself.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using AlreVia.Service;
using Java.IO;
using Java.Util;

namespace AlreVia.Droid.Service.AddressBook
{
    [Activity(Label = "ContactAccessActivity")]
    public class ContactAccessActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Intent intent = new Intent(Intent.ActionPick, Android.Provider.ContactsContract.Contacts.ContentUri);
            // Request code 1001 links the picker's result back to OnActivityResult.
            StartActivityForResult(intent, 1001);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Cancelled picks and other request codes skip the lookup; the activity finishes
            // either way.
            if (requestCode == 1001 && resultCode == Result.Ok)
            {
                var uri = data.Data;
                if (uri == null)
                {
                    Finish();
                    return;
                }
                AddressInfo addressInfo = new AddressInfo();

                var cursor = ApplicationContext.ContentResolver.Query(uri, null, null, null, null);

                // Each row of the picked URI sets Name and appends that contact's numbers and
                // emails to the same AddressInfo.
                while (cursor.MoveToNext())
                {
                    var id = cursor.GetString(cursor.GetColumnIndex("_id"));
                    addressInfo.Name = cursor.GetString(cursor.GetColumnIndex("display_name"));
                    var whereNum = "contact_id=?";
                    // Phone rows are filtered by contact id; their data1 column holds the number.
                    var phone = ApplicationContext.ContentResolver.Query(Android.Provider.ContactsContract.CommonDataKinds.Phone.ContentUri, null, whereNum, new[] { id }, null);
                    while (phone.MoveToNext())
                    {
                        var phoneNumber = phone.GetString(phone.GetColumnIndex("data1"));                        
                        addressInfo.PhoneNumber.Add(phoneNumber);
                    }
                    phone.Close();
                    var whereEmail = "contact_id=?";
                    // Email rows use the same contact id filter; their data1 column holds the
                    // address.
                    var email = ApplicationContext.ContentResolver.Query(Android.Provider.ContactsContract.CommonDataKinds.Email.ContentUri, null, whereEmail, new[] { id }, null);
                    while (email.MoveToNext())
                    {
                        string emailValue = email.GetString(email.GetColumnIndex("data1"));
                        addressInfo.Email.Add(emailValue);
                    }
                    email.Close();
                }
                AddressBookService.OnSelected(addressInfo);
                Finish();
            }
            Finish();
        }
    }
}
