/*
 * Holds patrol totals and ranks for four periods (daily, weekly, monthly and total) as received
 * from JSON, and turns them into display strings. Each period total is a count of minutes. The
 * private ConvertPoint2 helpers split that count into an hours string and a minutes string, and
 * the Time properties join the two. The rank texts show "-" for a rank of 0. PatrolRankCityItem
 * inherits all of this and adds the city, so each Rank element is formatted the same way.
 */
using Newtonsoft.Json;
using AlreVia.Http;
using System.Collections.Generic;

namespace AlreVia.Items
{
    public class PatrolRankItem
    {

        /// <summary>
        /// Daily, Weekly, Monthly and Total are minute counts; a missing key keeps the
        /// initializer's 0, which displays as "0時間00分".
        /// </summary>
        [JsonProperty("daily")]
        public int Daily { get; set; } = 0;

        /// <summary>
        /// 1日の順位 , if get "daily_rank":0 as sample then will be "-".
        /// </summary>
        [JsonProperty("daily_rank")]
        public int DailyRank { get; set; } = 0;

        [JsonProperty("weekly")]
        public int Weekly { get; set; } = 0;

        /// <summary>
        /// 週の順位
        /// </summary>
        [JsonProperty("weekly_rank")]
        public int WeeklyRank { get; set; } = 0;

        [JsonProperty("monthly")]
        public int Monthly { get; set; } = 0;

        [JsonProperty("monthly_rank")]
        public int MonthlyRank { get; set; } = 0;

        [JsonProperty("total")]
        public int Total { get; set; } = 0;

        [JsonProperty("total_rank")]
        public int TotalRank { get; set; } = 0;

        /// <summary>
        /// Legend maps integer keys to strings as sent; no member of this class reads it.
        /// </summary>
        [JsonProperty("legend")]
        public Dictionary<int, string> Legend { get; set; }

        /// <summary>
        /// Each element is a PatrolRankCityItem, so it carries its own period totals and ranks
        /// alongside the city.
        /// </summary>
        [JsonProperty("rank")]
        public PatrolRankCityItem[] Rank { get; set; }


        [JsonIgnore]
        public string DailyRankText
        {
            get
            {
                return this.DailyRank == 0 ? '-'.ToString() : this.DailyRank.ToString();
            }
        }
        [JsonIgnore]
        public string WeeklyRankText
        {
            get
            {
                // Same rule as DailyRankText: 0 becomes "-", and any other value, including a
                // negative one, is printed as it is.
                return this.WeeklyRank == 0 ? '-'.ToString() : this.WeeklyRank.ToString();
            }

        }
        [JsonIgnore]
        public string MonthlyRankText
        {
            get
            {
                return this.MonthlyRank == 0 ? '-'.ToString() : this.MonthlyRank.ToString();
            }

        }
        [JsonIgnore]
        public string TotalRankText
        {
            get
            {
                return this.TotalRank == 0 ? '-'.ToString() : this.TotalRank.ToString();
            }

        }
        /// <summary>
        /// Not filled from JSON; it stays null unless the caller assigns it.
        /// </summary>
        [JsonIgnore]
        public RankingItem MyRank { set; get; }
        [JsonIgnore]
        public string DailyTime
        {
            get{
                return ConvertPoint2Time(this.Daily);
            }
        }
        [JsonIgnore]
        public string DailyHour
        {
            get
            {
                return ConvertPoint2Hour(this.Daily);
            }
        }
        [JsonIgnore]
        public string DailyMinute
        {
            get
            {
                return ConvertPoint2Minute(this.Daily);
            }
        }
        [JsonIgnore]
        public string WeeklyTime
        {
            get
            {
                return ConvertPoint2Time(this.Weekly);
            }
        }
        [JsonIgnore]
        public string WeeklyHour
        {
            get
            {
                return ConvertPoint2Hour(this.Weekly);
            }
        }
        [JsonIgnore]
        public string WeeklyMinute
        {
            get
            {
                return ConvertPoint2Minute(this.Weekly);
            }
        }
        [JsonIgnore]
        public string MonthlyTime
        {
            get
            {
                return ConvertPoint2Time(this.Monthly);
            }
        }        
        [JsonIgnore]
        public string MonthlyHour
        {
            get
            {
                return ConvertPoint2Hour(this.Monthly);
            }
        }
        [JsonIgnore]
        public string MonthlyMinute
        {
            get
            {
                return ConvertPoint2Minute(this.Monthly);
            }
        }
        [JsonIgnore]
        public string TotalTime
        {
            get
            {
                return ConvertPoint2Time(this.Total);
            }
        }


        [JsonIgnore]
        public string TotalHour
        {
            get
            {
                return ConvertPoint2Hour(this.Total);
            }
        }


        [JsonIgnore]
        public string TotalMinute
        {
            get
            {
                return ConvertPoint2Minute(this.Total);
            }
        }

        private string ConvertPoint2Time(int point)
        {
            // Example: 125 minutes gives "2時間" plus "05分", so "2時間05分"; 45 minutes gives "0時間45分";
            // 60 gives "1時間00分".
            return ConvertPoint2Hour(point) + ConvertPoint2Minute(point);
        }
        
        private string ConvertPoint2Hour(int point)
        {
            // Integer division drops the remainder, so 125 / 60 is 2; below 60 the default "0"
            // stays.
            string hourStr = "0";
            if ((point / 60) >= 1)
            {
                hourStr = (point / 60).ToString();
            }
            return hourStr + "時間";
        }

        private string ConvertPoint2Minute(int point)
        {
            string minStr = "00";
            // From 60 minutes up, only the remainder is shown, padded to two digits, so 125 gives
            // "05". Below 60 the full value is padded, so 7 gives "07". A negative input such as
            // -30 keeps its sign and gives "-30".
            if ((point / 60) >= 1)
            {
                //分
                minStr = (point % 60).ToString("00");
            }
            else
            {
                minStr = point.ToString("00");
            }

            return minStr + "分";
        }
    }


    /// <summary>
    /// Inherits every period field and display property, so a city entry formats its totals the
    /// same way as the user's own record.
    /// </summary>
    public class PatrolRankCityItem: PatrolRankItem
    {
        /// <summary>
        /// NullValueHandling.Ignore leaves CityCode at 0 and CityName null when the JSON sends
        /// null.
        /// </summary>
        [JsonProperty("city_code", NullValueHandling = NullValueHandling.Ignore)]
        public int CityCode{ get; set; }

        [JsonProperty("city_name", NullValueHandling = NullValueHandling.Ignore)]
        public string CityName { get; set; }
    }
}
