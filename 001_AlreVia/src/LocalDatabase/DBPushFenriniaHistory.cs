/*
 * Holds SendMessage records in a SQLite-net connection from the platform ISQLite service; the
 * table is created in the constructor. Records can be read by Id, by SendId or all together,
 * inserted in bulk or singly, and removed by primary key or all at once. Reads and SaveItem hold a
 * static lock shared across instances; Delete and InsertAll do not.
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
    public class DBPushFenriniaHistory : IDisposable
    {
        private readonly SQLiteConnection _db;
        private string TableName = "push_fenrinia_history.db3";
        private static readonly object Locker = new object();

        public DBPushFenriniaHistory()
        {
            _db = DependencyService.Get<ISQLite>().GetConnection(TableName);
            _db.CreateTable<SendMessage>();
        }

        public SendMessage GetIdByItems(int id)
        {
            lock (Locker)
            {
                return _db.Table<SendMessage>().Where(m => m.Id == id).FirstOrDefault();
            }
        }
        
        /// <summary>
        /// Looks up by SendId rather than Id and returns the first match, or null.
        /// </summary>
        public SendMessage GetSendIdByItems(string sendId)
        {
            lock (Locker)
            {
                return _db.Table<SendMessage>().Where(m => m.SendId == sendId).FirstOrDefault();
            }
        }

        public IEnumerable<SendMessage> GetItems()
        {
            lock (Locker)
            {
                return _db.Table<SendMessage>();
            }
        }

        /// <summary>
        /// Same filter as GetIdByItems, but returns a sequence that is empty when no row has that
        /// Id.
        /// </summary>
        public IEnumerable<SendMessage> GetItems(int id)
        {
            lock (Locker)
            {
                return _db.Table<SendMessage>().Where(m => m.Id == id);
            }
        }

        public void Delete(int id)
        {
            _db.Delete<SendMessage>(id);
        }

        public void Delete()
        {
            _db.DeleteAll<SendMessage>();
        }

        /// <summary>
        /// Passes true so the whole list is inserted in one transaction.
        /// </summary>
        public void InsertAll(List<SendMessage> list)
        {
            _db.InsertAll(list, true);
        }

        /// <summary>
        /// New items return Insert's result; updated items return item.Id.
        /// </summary>
        public int SaveItem(SendMessage item, bool isNew)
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

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
