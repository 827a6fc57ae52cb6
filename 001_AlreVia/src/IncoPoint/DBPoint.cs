/*
 * Stores point-history rows in a SQLite database reached through the platform ISQLite service. The
 * constructor opens the connection and creates the PointHistoryItem table if it is absent.
 * GetItems and SaveItem share one static lock across all instances.
 */
using System;
using System.Collections.Generic;

using SQLite;

using Xamarin.Forms;

using AlreVia.Service;

namespace AlreVia.IncoPoint {
    public class DBPoint : IDisposable {


        private const string TableName = "point_manage.db3";

        // Connection
        private readonly SQLiteConnection _db;

        // DataBase locking
        private static readonly object Locker = new object();
        public DBPoint() {

            _db = DependencyService.Get<ISQLite>().GetConnection(TableName);
            _db.CreateTable<PointHistoryItem>();
        }

        public void Delete() {
            _db.DeleteAll<PointHistoryItem>();
        }

        public void Delete(int historyId) {
            var item = _db.Table<PointHistoryItem>().Where(m => m.HistoryId == historyId).FirstOrDefault();
            _db.Delete(item);
        }

        public IEnumerable<PointHistoryItem> GetItems() {
            lock (Locker) {
                return _db.Table<PointHistoryItem>();
            }
        }

        public long SaveItem(PointHistoryItem item, bool isNew) {
            lock (Locker) {
                if (isNew) {
                    // sqlite-net's Insert returns the number of rows added and writes the new
                    // auto-increment key into item.HistoryId, while the update branch returns
                    // HistoryId itself.
                    return _db.Insert(item);
                }
                else {
                    _db.Update(item);
                    return item.HistoryId;

                }

            }

        }

        

        #region IDisposable
        public void Dispose() {
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
