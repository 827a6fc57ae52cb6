/*
 * Holds map grouping data: a bounding region, and a cluster of incidents that share one geometry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace AlreVia.Items
{
    public class PolygonRegion
    {
        public double MinLng { get; set; }

        public double MinLat { get; set; }

        public double MaxLng { get; set; }

        public double MaxLat { get; set; }

        public PolygonRegion()
        {
            // 999 lies outside any latitude or longitude, so the first real coordinate taken as a
            // minimum replaces it; the maxima start at 0.
            this.MinLat = 999;
            this.MinLng = 999;
        }
    }

    public class MapIncident
    {
        /// <summary>
        /// No JsonProperty attributes here, so Newtonsoft matches these members by their own names.
        /// </summary>
        public List<int> Ids { get; set; }
        public Geometry Geometry { get; set; }
        public FeatureProperties FeatureProperties { get; set; }
        public List<IncidentMailItem> incidents { get; set; }
    }
}
