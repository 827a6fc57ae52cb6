/*
 * Maps the single level-and-points row and gives access to it through IncoDB. Every IncoDB
 * instance shares one static SQLite connection, opened by the first constructor and kept open,
 * since Dispose only suppresses finalization.
 */
using AlreVia.Service;
using SQLite;
using System;
using System.Linq;
using Xamarin.Forms;

namespace AlreVia.IncoPoint
{
    /// <summary>
    /// Controller.Load creates this row with id 1; GetItem returns whichever row comes first.
    /// </summary>
    public class IncoLevel
    {
        [PrimaryKey]
        public Int32 id { get; set; }
        public Int32 Point { get; set; }
        public Int32 Level { get; set; }
    }

    public class IncoDB : IDisposable
    {
        private const string TableName = "IncoLevelDB.db3";

        private static readonly object Locker = new object();
        /// <summary>
        /// Shared by all instances; it is set only once, on the first construction.
        /// </summary>
        private static SQLiteConnection _db;

        public IncoDB()
        {
            if (_db == null)
                _db = DependencyService.Get<ISQLite>().GetConnection(TableName);
            try
            {
                _db.CreateTable<IncoLevel>();
            }
            catch (Exception)
            {
                // If creating the table fails, it is dropped and recreated, which discards the
                // stored level and points.
                _db.DropTable<IncoLevel>();
                _db.CreateTable<IncoLevel>();
            }
        }

        public IncoLevel GetItem()
        {
            var list = _db.Table<IncoLevel>().ToList();

            // Null when the table has no rows.
            return list.FirstOrDefault();
        }

        /// <summary>
        /// isNew picks Insert over Update; the lock serializes writes through this method, and any
        /// exception becomes false.
        /// </summary>
        public bool SaveItem(IncoLevel item, Boolean isNew)
        {
            try
            {
                lock (Locker)
                {
                    if (isNew)
                    {
                        _db.Insert(item);
                        return true;
                    }

                    _db.Update(item);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unlike SaveItem, runs without the lock and lets exceptions propagate.
        /// </summary>
        public void Update(IncoLevel inco)
        {
            _db.Update(inco);
        }
    }
}
