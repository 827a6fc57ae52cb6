/*
 * Keeps one level-and-point row in IncoDB and a history of point awards in DBPoint, and turns them
 * into display status. PointUp checks the history for daily limits, records the award, then caps
 * the gain by the current level's MaxPoint using a date-plus-points value in Config.Revision,
 * which GetMaxPointStatus reads and IsPointUp rolls over on a new day. The methods other than Load
 * dereference the IncoDB row without creating it, so Load should run first. App.IsIncoOld links
 * PointUp and GetItem: PointUp clears the flag and stamps the time, and while it is set GetItem
 * picks a house image suffix from the time since that stamp.
 */
using AlreVia.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlreVia.IncoPoint
{
    /// <summary>
    /// !!!!旧インコポイント!!!!
    /// </summary>
    public static class Controller
    {
        /// <summary>
        /// Holds the parsed Config.Revision value: the day it covers, the points gained on that
        /// day, and whether more may be added.
        /// </summary>
        private class MaxPointStauts
        {
            public bool PointUp { get; set; }
            public string Date { get; set; }
            public int Point { get; set; }
        }

        /// <summary>
        /// Format of the day part kept in Config.Revision; IsPointUp parses and writes it with this
        /// format.
        /// </summary>
        private const string TIME_FORMAT = "yyyyMMdd";

        /// <summary>
        /// Cap on the sum of history points recorded for the current local day.
        /// </summary>
        private const int MAX_DAY_TOTAL_POINT = 100;
        /// <summary>
        /// Once the stored total reaches this value, PointUp adds nothing, though the history row
        /// for the call is still saved first.
        /// </summary>
        private const int MAX_TOTAL_POINT = 9999;

        public static void Load()
        {
            //初期データの作成
            using (var db = new IncoDB())
            {
                if (db.GetItem() == null)
                {
                    db.SaveItem(new IncoLevel { id = 1, Level = 1, Point = 0 }, true);
                }
            }
        }

        /// <summary>
        /// Returns the points actually added, which is 0 when any limit stops the award and may be
        /// less than point when the level's daily MaxPoint is nearly used up.
        /// </summary>
        public static int PointUp(string name, int point, bool noLimit = false)
        {
            int addPoint = 0;


            // Clearing the flag here means GetItem no longer adds a house image suffix once any
            // points are requested.
            if (App.IsIncoOld)
            {
                App.IsIncoOld = false;
                var current_date = Functions.GetJSTWithNTP();
                Config.Revision.UpdateAppUdateTime(current_date.ToString("yyyyMMddHHmmss"));
            }

            using (var db = new DBPoint())
            {
                // Uses the device's local date, while IsPointUp judges the day by the NTP-based
                // JST date, so the two limits can roll over at different moments.
                var totalPoint = db.GetItems().Where(x => x.AcquisitionDate.Date == DateTime.Now.Date).Sum(x => x.Point);

                if (totalPoint >= MAX_DAY_TOTAL_POINT)
                {
                    //ご利用は1日100ポイントまでです
                    return addPoint;
                }

                // One award per name per local day; noLimit skips only this check, not the daily
                // total or the level cap.
                var pointHistory = db.GetItems().Where(x => x.PointName == name && x.AcquisitionDate.Date == DateTime.Now.Date).FirstOrDefault();
                if (pointHistory != null && !noLimit)
                {
                    //ご利用は1日1回までです
                    return addPoint;
                }


                // Stores the requested point, not the capped amount later added to the level, so
                // the daily total counts requests that passed the checks.
                db.SaveItem(new PointHistoryItem
                {
                    Point = point,
                    PointName = name,
                    AcquisitionDate = DateTime.Now
                }, true);
            }

            using (var db = new IncoDB())
            {
                var levelpoint = db.GetItem();

                if (levelpoint.Point >= MAX_TOTAL_POINT)
                {
                    //獲得ポイント数が９９９９ポイントを超えました。

                    return addPoint;
                }
                if (levelpoint != null)
                {
                    var status = IncoStatus.GetList().FirstOrDefault(t => t.Level == levelpoint.Level);

                    var upPointStauts = IsPointUp(status);

                    if (upPointStauts.PointUp)
                    {
                        // Remaining allowance for the day, clamped at 0 and at the request:
                        // MaxPoint 50, 40 already gained and point 20 gives Min(Max(10, 0), 20) =
                        // 10.
                        addPoint = Math.Min(Math.Max(status.MaxPoint - upPointStauts.Point, 0), point);

                        levelpoint.Point += addPoint;

                        upPointStauts.Point += addPoint;

                        db.SaveItem(levelpoint, false);
                    }
                    // Written even when PointUp is false, so a day rollover from IsPointUp (new
                    // date, 0 points) is stored.
                    Config.Revision.UpdateMaxPointTimeStamp(upPointStauts.Date, upPointStauts.Point);
                }
            }


            return addPoint;
        }

        /// <summary>
        /// Overwrites level and point outright, with no limit checks and through Update instead of
        /// SaveItem.
        /// </summary>
        public static void ChangeDevice(int level, int point)
        {
            using (var db = new IncoDB())
            {
                var incoLevel = db.GetItem();
                incoLevel.Level = level;
                incoLevel.Point = point;
                db.Update(incoLevel);
            }
        }

        /// <summary>
        /// Subtracts the current level's RequiedPoint from the stored points and returns the
        /// remainder, or -1 when no row exists; nothing here stops the result going below zero.
        /// </summary>
        public static int UseChecket()
        {
            var status = GetItem();

            using (var db = new IncoDB())
            {
                var levelpoint = db.GetItem();
                if (levelpoint != null)
                {
                    levelpoint.Point -= status.RequiedPoint;
                    db.SaveItem(levelpoint, false);
                    return levelpoint.Point;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns true when isup is false without touching anything; false only when an exception
        /// is thrown while raising the level or calling App.OnChangeRank.
        /// </summary>
        public static bool LevelUp(bool isup)
        {
            try
            {
                if (isup)
                {
                    using (var db = new IncoDB())
                    {
                        var levelpoint = db.GetItem();
                        if (levelpoint != null)
                        {
                            levelpoint.Level++;
                            db.SaveItem(levelpoint, false);
                        }
                        App.OnChangeRank();
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the status for the stored level and copies the stored points into it.
        /// </summary>
        public static IncoStatus GetItem()
        {
            using (var db = new IncoDB())
            {
                var levelPoint = db.GetItem();
                var incoStatus = IncoStatus.GetList().FirstOrDefault(t => t.Level == levelPoint.Level);
                if (App.IsIncoOld)
                {
                    var current_date = Functions.GetJSTWithNTP();
                    TimeSpan ts = current_date - DateTime.ParseExact(Config.Revision.APP_UPDATE_TIME, "yyyyMMddHHmmss", null);
                    // Example: 20 days since the stamp passes only the 14-day test and appends
                    // "_1"; 28 days or more appends "_2".
                    if (ts.TotalDays >= 28)
                    {
                        incoStatus.HouseImage += "_2";
                    }
                    else if (ts.TotalDays >= 14)
                    {
                        incoStatus.HouseImage += "_1";
                    }
                }
                incoStatus.Point = levelPoint.Point;
                return incoStatus;
            }
        }

        /// <summary>
        /// Returns the status one level above the given level, or null when GetList has no such
        /// level.
        /// </summary>
        public static IncoStatus NextItem(int level)
        {
            level++;
            return IncoStatus.GetList().FirstOrDefault(t => t.Level == level);
        }

        private static MaxPointStauts GetMaxPointStatus()
        {
            // The first 8 characters are the day; the second chunk is parsed as the points, so a
            // 10-character value gives an 8-character day and a 2-digit count.
            var maxInfo = Config.Revision.INCO_MANAGE_MAXDATEPOINT.CharacterSplit(8);

            return new MaxPointStauts
            {
                Date = maxInfo[0],
                Point = Int32.Parse(maxInfo[1])
            };
        }

        private static MaxPointStauts IsPointUp(IncoStatus nowstatus)
        {

            MaxPointStauts maxPointStatus = GetMaxPointStatus();

            var lastStatusDate = DateTime.ParseExact(maxPointStatus.Date, TIME_FORMAT, null);
            var nowStatusDate = Functions.GetJSTWithNTP().Date;
            // Same JST day: more points are allowed only while the level's MaxPoint exceeds what
            // was gained today.
            if (lastStatusDate.Date == nowStatusDate)
            {
                maxPointStatus.PointUp = nowstatus.MaxPoint > maxPointStatus.Point;
            }
            else
            {
                // A new day resets the count to 0 and moves the stored day forward, so the
                // allowance starts fresh.
                maxPointStatus.PointUp = true;
                maxPointStatus.Date = nowStatusDate.ToString(TIME_FORMAT);
                maxPointStatus.Point = 0;
            }
            return maxPointStatus;
        }

        /// <summary>
        /// Splits into pieces of count characters, the last possibly shorter: "abcdefghij" with
        /// count 4 gives "abcd", "efgh", "ij"; an empty string gives an empty array.
        /// </summary>
        private static String[] CharacterSplit(this String str, int count)
        {

            var Result = new List<String>();
            int Amari;

            int charaCount = (Int32)(Math.Ceiling((Decimal)str.Length / (Decimal)count));
            for (Int32 i = 0; i < charaCount; i++)
            {

                Amari = count * i;

                if (str.Length <= Amari) break;

                if (str.Length < (Amari + count))
                {
                    Result.Add(str.Substring(Amari));
                }
                else
                {
                    Result.Add(str.Substring(Amari, count));
                }
            }

            return Result.ToArray();
        }
    }
}
