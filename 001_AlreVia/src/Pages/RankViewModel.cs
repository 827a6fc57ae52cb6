/*
 * Describes one city's ranking entry for display, deriving a localized message from Point and the
 * icon's colors and font size from Rank. Ranks 1 to 3 get their own icon colors, and any other
 * rank, including zero or negatives, falls to the default case.
 */
using Xamarin.Forms;

namespace AlreVia.Pages
{
    public class RankViewModel
    {
        public int CityCode { get; set; }
        public string CityName { get; set; }
        public int Rank { get; set; }
        public int Point { get; set; }
        public string Message
        {
            get
            {
                // The translated RankMessage text serves as the format string, with Point as its
                // only argument.
                return string.Format(Localization.Translate.Value("RankMessage"), Point);
            }
        }

        public Color IconColor
        {
            get
            {
                switch (Rank)
                {
                    case 1:
                        return Color.FromHex("#C9B037");
                    case 2:
                        return Color.FromHex("#D7D7D7");
                    case 3:
                        return Color.FromHex("#AD8A56");
                    default:
                        return Color.SkyBlue;
                }
            }
        }

        public Color IconTextColor
        {
            get
            {
                switch (Rank)
                {
                    case 1:
                        return Color.White;
                    case 2:
                        // Rank 2 alone gets black text, set against its light icon color.
                        return Color.Black;
                    case 3:
                        return Color.White;
                    default:
                        return Color.White;
                }
            }
        }

        public double IconFontSize
        {
            get 
            {
                // Ranks of two or more digits get a smaller font, so rank 9 gives 14 and rank 10
                // gives 12.
                return Rank >= 10 ? 12 : 14;
            }
        }

    }
}
