/*
 * Key-value store on the device, reached through DependencyService by Profiles. Each getter takes
 * a key, and each setter returns a bool.
 */
namespace AlreVia.Service
{
    /// <summary>
    /// デバイス保存データ
    /// </summary>
    public interface ISharedPreference
    {
        string GetString(string key);
        double GetDouble(string key);
        int GetInt(string key);
        bool GetBool(string key);
        bool SetString(string key, string value);
        bool SetDouble(string key, double value);
        bool SetInt(string key, int value);
        bool SetBool(string key, bool value);
    }
}
