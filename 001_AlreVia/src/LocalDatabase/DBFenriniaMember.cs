/*
 * Stores MemberCall rows through a SQLite-net connection from the platform ISQLite service and
 * creates the table when the object is built. Lookups compare UserId as a string, so integer ids
 * are converted before the query. Reads and SaveItem hold a static lock shared across instances;
 * Delete and InsertAll do not.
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
    public class DBFenriniaMember : IDisposable
    {
        private readonly SQLiteConnection _db;

        private string TableName = "fenrinia_member.db3";
        private static readonly object Locker = new object();

        public DBFenriniaMember()
        {
            _db = DependencyService.Get<ISQLite>().GetConnection(TableName);
            _db.CreateTable<MemberCall>();
        }

        /// <summary>
        /// Converts id to its decimal string first, because UserId is compared as text: 7 matches a
        /// stored "7". Returns null when no row matches.
        /// </summary>
        public MemberCall GetIdByItems(int id)
        {
            lock (Locker)
            {
                var userId = id.ToString();
                return _db.Table<MemberCall>().Where(m => m.UserId == userId).FirstOrDefault();
            }
        }

        public IEnumerable<MemberCall> GetItems()
        {
            lock (Locker)
            {
                return _db.Table<MemberCall>();
            }
        }

        public IEnumerable<MemberCall> GetItems(string id)
        {
            lock (Locker)
            {
                return _db.Table<MemberCall>().Where(m => m.UserId == id);
            }
        }

        public void Delete(int id)
        {
            _db.Delete<MemberCall>(id);
        }

        public void Delete()
        {
            _db.DeleteAll<MemberCall>();
        }

        /// <summary>
        /// The true argument runs every insert in one transaction.
        /// </summary>
        public void InsertAll(List<MemberCall> list)
        {
            _db.InsertAll(list, true);
        }

        /// <summary>
        /// The update path returns Int32.Parse(UserId), so UserId must hold a decimal integer: "42"
        /// returns 42, and a non-numeric id throws FormatException.
        /// </summary>
        public int SaveItem(MemberCall item, bool isNew)
        {
            lock (Locker)
            {
                if (isNew)
                {
                    return _db.Insert(item);
                }
                _db.Update(item);
                return Int32.Parse(item.UserId);
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
