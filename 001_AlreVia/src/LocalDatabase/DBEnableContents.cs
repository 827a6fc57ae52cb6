/*
 * Wraps one SQLite-net connection that stores ChannelContents rows. The connection comes from the
 * platform ISQLite service resolved through Xamarin's DependencyService, and the table is created
 * in the constructor, so every method can run straight after new. Reads, SaveItem and Upsert take
 * a static lock shared by all instances of this class, but the Delete overloads run without it.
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
    public class DBEnableContents : IDisposable
    {
        private const string TableName = "ContentsEnableDB.db3";
        private readonly SQLiteConnection _db;
        private static readonly object Locker = new object();

        public DBEnableContents()
        {
            _db = DependencyService.Get<ISQLite>().GetConnection(TableName);
            _db.CreateTable<ChannelContents>();
        }

        public void Delete()
        {
            _db.DeleteAll<ChannelContents>();
        }

        public void Delete(int id)
        {
            var item = _db.Table<ChannelContents>().Where(m => m.Id == id).FirstOrDefault();
            _db.Delete(item);
        }

        public IEnumerable<ChannelContents> GetItems()
        {
            lock (Locker)
            {
                return _db.Table<ChannelContents>();
            }
        }

        /// <summary>
        /// New items return whatever Insert returns; updated items return their Id, and the row to
        /// update is found by primary key.
        /// </summary>
        public int SaveItem(ChannelContents item, bool isNew)
        {
            lock (Locker)
            {
                if (isNew)
                {
                    return _db.Insert(item);
                }
                _db.Update(item);
                return item.Id;
            }
        }

        /// <summary>
        /// Matches on Id. A stored row with the same Id is deleted and the item inserted in its
        /// place; with no match the item is only inserted. Both paths return item.Id.
        /// </summary>
        public int Upsert(ChannelContents item)
        {
            lock (Locker)
            {
                var dbData = _db.Table<ChannelContents>().Where(m => m.Id == item.Id).FirstOrDefault();
                if (dbData != null)
                {
                    _db.Delete(dbData);
                    _db.Insert(item);
                }
                else
                {
                    _db.Insert(item);
                }
                return item.Id;
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
