/*
 * Persists MyLocation rows through a SQLite-net connection from the platform ISQLite service; the
 * table is created in the constructor. Order is the field that Delete(int) and Upsert match on,
 * and the value that SaveItem and Upsert report back. A static lock shared by all instances covers
 * reads, SaveItem and Upsert, but not the deletes.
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
    public class DBMyLocation : IDisposable
    {
        private const string TableName = "MyLocationDB.db3";
        private readonly SQLiteConnection _db;
        private static readonly object Locker = new object();

        public DBMyLocation()
        {
            _db = DependencyService.Get<ISQLite>().GetConnection(TableName);
            _db.CreateTable<MyLocation>();
        }

        public void Delete()
        {
            _db.DeleteAll<MyLocation>();
        }

        public void Delete(int order)
        {
            var item = _db.Table<MyLocation>().Where(m => m.Order == order).FirstOrDefault();
            _db.Delete(item);
        }

        public IEnumerable<MyLocation> GetItems()
        {
            lock (Locker)
            {
                return _db.Table<MyLocation>();
            }
        }

        /// <summary>
        /// New items return Insert's result; updated items return their Order, and Update finds the
        /// row by the primary key of MyLocation.
        /// </summary>
        public int SaveItem(MyLocation item, bool isNew)
        {
            lock (Locker)
            {
                if (isNew)
                {
                    return _db.Insert(item);
                }
                _db.Update(item);
                return item.Order;
            }
        }

        /// <summary>
        /// The first stored row with the same Order is deleted and the item inserted; with no match
        /// the item is only inserted. Returns item.Order either way.
        /// </summary>
        public int Upsert(MyLocation item)
        {
            lock (Locker)
            {
                var dbData = _db.Table<MyLocation>().Where(m => m.Order == item.Order).FirstOrDefault();
                if (dbData != null)
                {
                    _db.Delete(dbData);
                    _db.Insert(item);
                }
                else
                {
                    _db.Insert(item);
                }
                return item.Order;
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
