/*
 * Keeps MyArea rows in a SQLite-net connection from the platform ISQLite service and creates the
 * table on construction. Rows are located by two different fields: Delete(int) and Upsert match on
 * Order, GetItem matches on Code, and SaveItem and Upsert return Code. Reads, SaveItem and Upsert
 * hold a static lock shared by all instances; the Delete overloads do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreVia.Items;
using AlreVia.Service;
using SQLite;
using Xamarin.Forms;

namespace AlreVia.LocalDatabase
{
    public class DBMyArea : IDisposable
    {
        private const string TableName = "MyAreaDB.db3";
        private readonly SQLiteConnection _db;
        private static readonly object Locker = new object();

        public DBMyArea()
        {
            _db = DependencyService.Get<ISQLite>().GetConnection(TableName);
            _db.CreateTable<MyArea>();
        }

        public void Delete()
        {
            _db.DeleteAll<MyArea>();
        }

        /// <summary>
        /// Order, not Code, selects the row to remove.
        /// </summary>
        public void Delete(int order)
        {
            var item = _db.Table<MyArea>().Where(m => m.Order == order).FirstOrDefault();
            _db.Delete(item);
        }

        public IEnumerable<MyArea> GetItems()
        {
            lock (Locker)
            {
                return _db.Table<MyArea>();
            }
        }

        /// <summary>
        /// Returns the first row with the given Code, or null when none matches.
        /// </summary>
        public MyArea GetItem(int code)
        {
            lock (Locker)
            {
                return _db.Table<MyArea>().Where(m => m.Code == code).FirstOrDefault();
            }
        }

        public int SaveItem(MyArea item, bool isNew)
        {
            lock (Locker)
            {
                if (isNew)
                {
                    return _db.Insert(item);
                }
                _db.Update(item);
                return item.Code;
            }
        }

        /// <summary>
        /// Replaces by Order but reports Code. With a stored row at Order 2, an item with Order 2
        /// and Code 13 deletes that row, inserts the item and returns 13.
        /// </summary>
        public int Upsert(MyArea item)
        {
            lock (Locker)
            {
                var dbData = _db.Table<MyArea>().Where(m => m.Order == item.Order).FirstOrDefault();
                if (dbData != null)
                {
                    _db.Delete(dbData);
                    _db.Insert(item);
                }
                else
                {
                    _db.Insert(item);
                }
                return item.Code;
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
