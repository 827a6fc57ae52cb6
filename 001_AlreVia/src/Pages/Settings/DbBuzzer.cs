/*
 * Stores MailAddress rows in a SQLite file named "buzzer.db3", obtained through DependencyService.
 * Lookups by Id or Digits, and SaveItem, hold a static lock shared by every instance. Delete,
 * Delete() and InsertAll call the connection without taking that lock.
 */
using AlreVia.Service;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace AlreVia.Pages.Settings
{
    public class DbBuzzer : IDisposable
    {
        private const string TableName = "buzzer.db3";
        private readonly SQLiteConnection _db;
        private static readonly object Locker = new object();
        #region CONSTRUCTOR

        public DbBuzzer()
        {
            _db = DependencyService.Get<ISQLite>().GetConnection(TableName);
            // Creates the MailAddress table if it is absent, so later queries can assume it
            // exists.
            _db.CreateTable<MailAddress>();
        }

        #endregion CONSTRUCTOR

        #region PUBLIC

        public MailAddress GetIdByItems(int id)
        {
            lock (Locker)
            {
                // Returns null when no row has this Id.
                return _db.Table<MailAddress>().Where(m => m.Id == id).FirstOrDefault();
            }
        }

        public IEnumerable<MailAddress> GetItems()
        {
            // The lock only covers building the query. The caller enumerates the result after the
            // lock is released.
            lock (Locker)
                return _db.Table<MailAddress>();
        }

        public IEnumerable<MailAddress> GetItems(string email)
        {
            lock (Locker)
                return _db.Table<MailAddress>().Where(m => m.Digits == email);
        }

        public IEnumerable<MailAddress> GetItems(int id, string email)
        {
            // For example, id 3 with "x" returns every row whose Digits is "x", except row 3.
            lock (Locker)
                return _db.Table<MailAddress>().Where(m => m.Digits == email && m.Id != id);
        }

        public void Delete(int id)
        {
            _db.Delete<MailAddress>(id);
        }

        public void Delete()
        {
            _db.DeleteAll<MailAddress>();
        }

        public void InsertAll(List<MailAddress> list)
        {
            _db.InsertAll(list);
        }

        #endregion PUBLIC

        #region Private

        /// <summary>
        /// The return value differs by path. Insert returns the count of rows added, while an
        /// update returns item.Id.
        /// </summary>
        public int SaveItem(MailAddress item, bool isNew)
        {
            lock (Locker)
            {
                if (isNew)
                {
                    return _db.Insert(item);
                }
                else
                {
                    _db.Update(item);
                    return item.Id;
                }
            }
        }

        #endregion Private

        /// <summary>
        /// Only suppresses finalization. The connection is not closed here.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
