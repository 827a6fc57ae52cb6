/*
 * Platform hook that returns a SQLiteConnection for the named database.
 */
using SQLite;

namespace AlreVia.Service
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection(string dbName);
    }
}
