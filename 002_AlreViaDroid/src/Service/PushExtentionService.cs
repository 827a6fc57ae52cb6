/*
 * Stores and reads strings in the private pref shared preferences file; a missing key reads as an
 * empty string.
 */
using Android.App;
using Android.Content;
using AlreVia.Service;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.PushExtentionService))]
namespace AlreVia.Droid.Service
{
    public class PushExtentionService : IPushExtention
    {
        public string GetString(string key)
        {
            return Application.Context.GetSharedPreferences("pref", FileCreationMode.Private).GetString(key, "");
        }

        public bool SetString(string key, string value)
        {
            ISharedPreferencesEditor editor = Application.Context.GetSharedPreferences("pref", FileCreationMode.Private).Edit();
            editor.PutString(key, value);
            // Commit writes synchronously; the method returns true whatever Commit reports.
            editor.Commit();
            return true;
        }
    }
}
