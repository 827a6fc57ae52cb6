/*
 * Wraps the private titanium shared preferences file with typed getters and setters for strings,
 * doubles, ints and bools. Missing keys read as an empty string, zero or false. Doubles are stored
 * as 32-bit floats, so they lose precision on the round trip: 0.1 comes back as about 0.100000001.
 * Each setter commits synchronously and always returns true.
 */
using AlreVia.Service;
using Android.Content;
using Android.App;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.SharedPreference))]
namespace AlreVia.Droid.Service
{
    public class SharedPreference : ISharedPreference
    {
        public string GetString(string key)
        {
            return Application.Context.GetSharedPreferences("titanium", FileCreationMode.Private).GetString(key, "");
        }

        public double GetDouble(string key)
        {
            // Reading a key that holds another type, such as a string, makes the platform throw.
            return Application.Context.GetSharedPreferences("titanium", FileCreationMode.Private).GetFloat(key, 0f);
        }

        public int GetInt(string key)
        {
            return Application.Context.GetSharedPreferences("titanium", FileCreationMode.Private).GetInt(key, 0);
        }

        public bool GetBool(string key)
        {
            return Application.Context.GetSharedPreferences("titanium", FileCreationMode.Private).GetBoolean(key, false);
        }

        public bool SetString(string key, string value)
        {
            ISharedPreferencesEditor editor = Application.Context.GetSharedPreferences("titanium", FileCreationMode.Private).Edit();
            editor.PutString(key, value);
            editor.Commit();
            return true;
        }

        public bool SetDouble(string key, double value)
        {
            ISharedPreferencesEditor editor = Application.Context.GetSharedPreferences("titanium", FileCreationMode.Private).Edit();
            // Narrowing to float turns doubles beyond float range into infinity.
            editor.PutFloat(key, (float)value);
            editor.Commit();
            return true;
        }

        public bool SetInt(string key, int value)
        {
            ISharedPreferencesEditor editor = Application.Context.GetSharedPreferences("titanium", FileCreationMode.Private).Edit();
            editor.PutInt(key, value);
            editor.Commit();
            return true;
        }

        public bool SetBool(string key, bool value)
        {
            ISharedPreferencesEditor editor = Application.Context.GetSharedPreferences("titanium", FileCreationMode.Private).Edit();
            editor.PutBoolean(key, value);
            editor.Commit();
            return true;
        }
    }
}
