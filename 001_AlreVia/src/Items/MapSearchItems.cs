/*
 * A search result entry for the map, carrying display text, a sort key, a distance and an
 * arbitrary Tag.
 */
namespace AlreVia.Items
{
    public class MapSearchItems
    {
        public string Id { get; set; }

        public string Text { get; set; }

        public string Detail { set; get; }

        public double OrderId { set; get; }

        public string SearchWord
        {
            get
            {
                // Null parts become empty: Text "Station" with Detail null gives "Station", and
                // both null give "".
                string text = string.IsNullOrEmpty(Text) == true ? "" : Text;
                string detail = string.IsNullOrEmpty(Detail) == true ? "" : Detail;
                return text + detail;
            }
        }

        public string GroupName { get; set; }

        public double Distance { get; set; }
        public object Tag { get; set; }
    }
}
