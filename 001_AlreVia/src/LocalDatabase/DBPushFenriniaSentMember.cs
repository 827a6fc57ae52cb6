/*
 * Tracks FenriniaSentMember entries, keyed by UserId, in a SQLite-net connection from the platform
 * ISQLite service; the table is created on construction. Unlike the other stores, SaveItem reports
 * success as a bool. Reads and SaveItem hold a static lock shared by all instances, while Delete
 * and InsertAll run outside it. Each entry builds its avatar address from its Avatar value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreVia.Http;
using AlreVia.Service;
using SQLite;
using Xamarin.Forms;

namespace AlreVia.LocalDatabase
{
    public class DBPushFenriniaSentMember : IDisposable
    {
        private readonly SQLiteConnection _db;

        private string TableName = "push_fenrinia_sent.db3";
        private static readonly object Locker = new object();

        public DBPushFenriniaSentMember()
        {
            _db = DependencyService.Get<ISQLite>().GetConnection(TableName);
            _db.CreateTable<FenriniaSentMember>();
        }

        public FenriniaSentMember GetIdByItems(string userId)
        {
            lock (Locker)
            {
                return _db.Table<FenriniaSentMember>().Where(m => m.UserId == userId).FirstOrDefault();
            }
        }

        public IEnumerable<FenriniaSentMember> GetItems()
        {
            lock (Locker)
            {
                return _db.Table<FenriniaSentMember>();
            }
        }

        /// <summary>
        /// Deletes by primary key, which for this type is UserId.
        /// </summary>
        public void Delete(string userId)
        {
            _db.Delete<FenriniaSentMember>(userId);
        }

        public void Delete()
        {
            _db.DeleteAll<FenriniaSentMember>();
        }

        /// <summary>
        /// Runs in one transaction. A UserId already stored, or repeated in the list, violates the
        /// primary key, and the whole batch is rolled back.
        /// </summary>
        public void InsertAll(List<FenriniaSentMember> list)
        {
            _db.InsertAll(list, true);
        }

        /// <summary>
        /// True when Insert or Update changed at least one row; an update whose UserId matches no
        /// stored row returns false.
        /// </summary>
        public bool SaveItem(FenriniaSentMember item, bool isNew)
        {
            lock (Locker)
            {
                if (isNew)
                {
                    return _db.Insert(item) > 0;
                }
                return _db.Update(item) > 0;
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

    }
    
    /// <summary>
    /// Row type; UserId is the primary key, so the table holds at most one row per user.
    /// </summary>
    public class FenriniaSentMember
    {
        [PrimaryKey]
        public string UserId { get;set; }
        public string Avatar { get; set; }
        public string NickName { get; set; }
        
        /// <summary>
        /// SQLite-net does not store this; it is built on read. Avatar "3" gives
        /// files/fenrinia/avatar_3.png, passed to GetUrl.
        /// </summary>
        [Ignore]
        public string AvatarSource
        {
            get => WebRequest.GetUrl($"files/fenrinia/avatar_{this.Avatar}.png", false);
        }
    }
}
