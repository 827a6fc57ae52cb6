/*
 * Holds ChannelContents rows, the same row type DBEnableContents uses, under its own connection
 * name, obtained from the platform ISQLite service; the constructor creates the table. Reads,
 * SaveItem and Upsert serialize on a static lock shared by all instances of this class, while
 * Delete runs unlocked.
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
    public class DBOrderContents : IDisposable
    {
        private const string TableName = "ContentsOrderDB.db3";
        private readonly SQLiteConnection _db;
        private static readonly object Locker = new object();

        public DBOrderContents()
        {
            _db = DependencyService.Get<ISQLite>().GetConnection(TableName);
            _db.CreateTable<ChannelContents>();
        }

        public void Delete()
        {
            _db.DeleteAll<ChannelContents>();
        }

        /// <summary>
        /// Fetches the row by Id first, then deletes that object, which SQLite-net removes by its
        /// primary key.
        /// </summary>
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
        /// Replaces by Id: a matching row is deleted before the item is inserted; otherwise the
        /// item is simply inserted. Returns item.Id.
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
