/*
 * Draws each city as coloured polygons with a count-label pin, using the city shapes in
 * BaseMapView.AreaCities and the rank data in App.PatrolRankItem. SetActivityLayer builds both
 * lists, colours each city from the legend for the selected term, and posts everything to the map.
 * ChangeTerm later re-labels and recolours those same objects in place, matching them through
 * their city-code tags. SetActivityLayer must run first, because it sets totalDates, which the
 * all-period term divides by.
 */
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using AlreVia.Service;
using System;

namespace AlreVia.Pages.Patrol.PatrolLayer
{
    //活動状況レイヤー
    public class PatrolActivityLayer
    {
        /// <summary>
        /// This holds the number of days in the all-period average. It is set only by
        /// SetActivityLayer and is read again by ChangeTerm.
        /// </summary>
        private int totalDates  = 0;
        public Map Map;
        List<Polygon> Polygons { get; set; } = new List<Polygon>();
        List<Pin> Pins { get; set; } = new List<Pin>();
        /// <summary>
        /// The label renderer is resolved once, when the layer is created, and it turns a count
        /// string into the image stream used for pin icons.
        /// </summary>
        IMapLabel MapLabelService = DependencyService.Get<IMapLabel>();
        CityActivityViewModel CityVM = null;
        public PatrolActivityLayer(Map map, CityActivityViewModel vm)
        {
            this.Map = map;
            this.CityVM = vm;
        }
        public class ActivityGeometry
        {
            public bool IsCity { get; set; }
            [JsonProperty("polygons")]
            public List<AlreVia.Items.MapIncident> Polygons { get; set; }

            public ActivityGeometry Clone()
            {
                // A JSON round trip gives a deep copy, so the clone shares no polygon list or
                // items with the original.
                return JsonConvert.DeserializeObject<ActivityGeometry>(JsonConvert.SerializeObject(this));
            }

        }
        //市区町村の活動状況
        public ActivityGeometry SetActivityLayer()
        {
            ActivityGeometry area = new ActivityGeometry();

            DateTime START_DATE = new DateTime(2022, 4, 6); //データ開始日付

            DateTime now = Functions.GetJSTWithNTP();
            // The day count is floored at 30. For example, a span of 10 days still divides totals
            // by 30.
            totalDates = (int)Math.Max(30, (now.Date - START_DATE).TotalDays);

            foreach (List<AlreVia.Items.Features> FeatureList in BaseMapView.AreaCities.Values)
            {
                
                    foreach (var feature in FeatureList)
                    {
                        // int.Parse throws FormatException when ShortCityCode is not numeric. If a
                        // city has several rank entries, the loop below keeps the values of the
                        // last one.
                        var rank = App.PatrolRankItem.Rank.Where(x => x.CityCode == int.Parse(feature.Properties.ShortCityCode));
                        Dictionary<int, string> rankLegend = App.PatrolRankItem.Legend;
                        int rankVal = 0;
                        int rankCnt = 0;
                        if (rank != null && rank.Any())
                        {
                            foreach (var pRank in rank)
                            {
                                // A null view model falls back to term 1, which uses the daily
                                // count.
                                var ctSelectedTerm = CityVM?.SelectedTerm ?? 1;
                                switch (ctSelectedTerm)
                                {
                                    case 1://直近
                                        rankCnt = pRank.Daily;
                                        rankVal = pRank.Daily;
                                        break;
                                    case 2: //週間
                                        rankCnt = pRank.Weekly;
                                        // rankVal is a whole-number daily average. For example,
                                        // weekly 35 gives 35 / 7 = 5, and monthly 45 gives 45 / 30
                                        // = 1.
                                        rankVal = pRank.Weekly / 7;
                                        break;
                                    case 3: //月間
                                        rankCnt = pRank.Monthly;
                                        rankVal = pRank.Monthly / 30;
                                        break;
                                    case 4: //全期間
                                        rankCnt = pRank.Total;
                                        rankVal = pRank.Total / totalDates;

                                        // For the all-period term, the legend shrinks to two keys:
                                        // key 1 takes the colour of Legend[1] and key 2 takes the
                                        // colour of Legend[5], so any average of 2 or more gets
                                        // the Legend[5] colour.
                                        rankLegend = new Dictionary<int, string>();
                                        rankLegend.Add(1, App.PatrolRankItem.Legend[1]);
                                        rankLegend.Add(2, App.PatrolRankItem.Legend[5]);
                                        break;
                                }
                            
                            }
                        }
                        else
                        {
                            rankCnt = 0;
                            rankVal = 0;
                        }
                        // Math.Max raises an average of 0 to key 1, so cities with no activity
                        // still get the first legend colour.
                        var polygons = MapUtility.ConvCoordinates2Polygons(feature.Geometry.Coordinates, feature.Properties.CityCode, GetLegendColor(rankLegend, Math.Max(1, rankVal)), Color.FromHex("#c23616"), 2, "", feature.Properties.ShortCityCode);
                        foreach(var pg in polygons)
                        {
                            Polygons.Add(pg);
                        }

                        // The pin is tagged with ShortCityCode, and ChangeTerm parses this tag
                        // back to an int to find the pin for each rank entry.
                        Pins.Add(new Pin
                        {
                            Label = feature.Properties.City,
                            Address = string.Format("{0}件の見守り活動", rankCnt),
                            Position = new Position(feature.Properties.Lat, feature.Properties.Lng, 2000),
                            Icon = BitmapDescriptorFactory.FromStream(MapLabelService.GetStream(rankCnt.ToString("##0件"))),
                            Anchor = new Point(0.5, 0.5),
                            ZIndex = 1000,
                            Tag = feature.Properties.ShortCityCode
                        });
                    }
                
            }
            area.IsCity = true;

            CreatePolygon();

            return area;
        }
    
        //活動状況のレジェンド
        public Color GetLegendColor(Dictionary<int, string> legend, int rank)
        {
            // Ranks above the legend's range are clamped to its highest key. For example, with
            // keys 1 to 5, a rank of 9 gets the colour of key 5.
            if (legend.ContainsKey(rank))
            {
                return Color.FromHex(legend[rank]);
            }
            else
            {
                // Keys.Max() throws on an empty legend, so the legend needs at least one entry.
                return Color.FromHex(legend[legend.Keys.Max()]);
            }
        }

        //活動状況　期間変更
        public void ChangeTerm()
        {
            int rankteamCnt = 0;
            int rankVal = 0;
            Dictionary<int, string> rankLegend = App.PatrolRankItem.Legend;

            // Only cities that have a rank entry are updated. Pins and polygons for other cities
            // keep their current label and colour.
            foreach (var rankItem in App.PatrolRankItem.Rank)
            {
                var ctSelectedTerm = CityVM?.SelectedTerm ?? 1;
                switch (ctSelectedTerm)
                {
                    case 1://直近
                        rankteamCnt = rankItem.Daily;
                        rankVal = rankItem.Daily;
                        break;
                    case 2: //週間
                        rankteamCnt = rankItem.Weekly;
                        rankVal = rankItem.Weekly / 7;
                        break;
                    case 3: //月間
                        rankteamCnt = rankItem.Monthly;
                        rankVal = rankItem.Monthly / 30;
                        break;
                    case 4: //全期間
                        rankteamCnt = rankItem.Total;
                        rankVal = rankItem.Total / totalDates;

                        rankLegend = new Dictionary<int, string>();
                        rankLegend.Add(1, App.PatrolRankItem.Legend[1]);
                        rankLegend.Add(2, App.PatrolRankItem.Legend[5]);
                        break;
                }
                

                // FirstOrDefault updates at most one pin per city. A missing pin is skipped, while
                // polygons are still recoloured.
                var Pin = Pins.FirstOrDefault(x => int.Parse(x.Tag as string) == rankItem.CityCode);
                if (Pin != null)
                {
                    Pin.Address = string.Format("{0}件の見守り活動", rankteamCnt);
                    Pin.Icon = BitmapDescriptorFactory.FromStream(MapLabelService.GetStream(rankteamCnt.ToString("##0件")));
                }

                // Every polygon of a city is recoloured, including further parts of a multi-polygon
                // city.
                foreach (var Poly in Polygons.Where(x => int.Parse(x.Tag as string) == rankItem.CityCode))
                {
                    // The same averaging and clamping as in SetActivityLayer apply here, so both
                    // paths give a city the same colour for the same term.
                    Poly.FillColor = GetLegendColor(rankLegend, Math.Max(1, rankVal));
                }


            }
        }

        //市区町村ポリゴンの表示
        private void CreatePolygon()
        {
            //ポリゴン描画
            foreach (Polygon p in Polygons)
                Device.BeginInvokeOnMainThread(() => { Map.Polygons.Add(p); });

            //ピン描画
            foreach (Pin p in Pins)
                Device.BeginInvokeOnMainThread(() => { Map.Pins.Add(p); });

        }


        //市区町村ポリゴンの削除
        public void ClearPatrolActivityLayer()
        {
            // Only this layer's lists are emptied. The map's own Pins and Polygons collections are
            // not touched here.
            Pins.Clear();
            Polygons.Clear();
        }
    }
}
