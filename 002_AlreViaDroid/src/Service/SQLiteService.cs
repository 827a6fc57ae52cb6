/*
 * Opens a SQLite connection to the named database file in the app's personal folder, creating a
 * new connection on every call.
 */
using SQLite;
using AlreVia.Service;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.SQLiteService))]
namespace AlreVia.Droid.Service
{
    public class SQLiteService : ISQLite
    {
        public SQLiteConnection GetConnection(string dbName)
        {
            return new SQLiteConnection(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), dbName), true);
        }
    }
}
