/*
 * One point-history record, mapped to JSON fields by their JsonProperty names and to a SQLite row
 * whose HistoryId is an auto-incremented primary key.
 */
using System;

using SQLite;

using Newtonsoft.Json;

namespace AlreVia.IncoPoint{

    public class PointHistoryItem {
        [JsonProperty("history_id")]
        [PrimaryKey]
        [AutoIncrement]
        public long HistoryId { get; set; }

        [JsonProperty("point_name")]
        public string PointName { get; set; }

        [JsonProperty("point")]
        public long Point { get; set; }

        [JsonProperty("acquisition_date")]
        public DateTime AcquisitionDate { get; set; }

    }
}
