/*
 * Records PatrolLocation points in a SQLite-net connection from the platform ISQLite service and
 * creates the table on construction. Rows are only added one at a time through SaveItem or cleared
 * all at once through Delete; no method updates or removes a single row. GetItems and SaveItem
 * hold a static lock shared by all instances.
 */
using System;
using System.Collections.Generic;
using AlreVia.Items;
using AlreVia.Service;
using SQLite;
using Xamarin.Forms;

namespace AlreVia.LocalDatabase
{
    public class DBPatrolLocation : IDisposable
    {
        private const string TableName = "patrol_location.db3";
        private readonly SQLiteConnection _db;
        private static readonly object Locker = new object();
        
        public DBPatrolLocation()
        {
            _db = DependencyService.Get<ISQLite>().GetConnection(TableName);
            _db.CreateTable<PatrolLocation>();
        }
        
        public IEnumerable<PatrolLocation> GetItems()
        {
            lock (Locker)
            {
                return _db.Table<PatrolLocation>();
            }
        }
        
        public void Delete()
        {
            _db.DeleteAll<PatrolLocation>();
        }
        
        /// <summary>
        /// Always inserts. Because Id is AutoIncrement, the database assigns it; the method returns
        /// Insert's result, not that Id.
        /// </summary>
        public int SaveItem(PatrolLocation item)
        {
            lock (Locker)
            {
                return _db.Insert(item);
            }
        }
        
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// One position sample; SQLite-net maps each public property to a column of the same name.
    /// </summary>
    public class PatrolLocation
    {
        /// <summary>
        /// PrimaryKey
        /// </summary>
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        
        /// <summary>
        /// 測定時間
        /// </summary>
        public DateTime MeasurementAt { get; set; }
        
        public string PatrolSession { get; set; }

        /// <summary>
        /// 測定タイプ
        /// </summary>
        public PatrolStatus Status { get; set; }
        
        /// <summary>
        /// 緯度
        /// </summary>
        public double Latitude { get; set; }
        
        /// <summary>
        /// 経度
        /// </summary>
        public double Longitude { get; set; }
    }
}
