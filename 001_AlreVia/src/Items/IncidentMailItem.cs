/*
 * Models one incident record read from JSON and derives display values from it for Xamarin.Forms
 * binding. The raw fields come straight from the API. The JsonIgnore properties compute text,
 * colors and a classification on every read, so they always reflect the current field values. Logo
 * is the one getter with a side effect. For a long city name it lowers the stored logo font size
 * and raises PropertyChanged for LogoFontSize, so the size a view sees depends on Logo having been
 * read.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AlreVia.Items
{
    public class IncidentMailItem : INotifyPropertyChanged
    {
        /// <summary>
        /// 犯罪種別
        /// </summary>
        public enum NewCrimeType
        {
            /// <summary>
            /// NONE is what NewIncdentType returns when no marker in Name matches; CHILD_CRIME and
            /// ADALT_CRIME carry the same numbers, 13020 and 13021, that NewCrimeColor and
            /// TextColor switch on for IncidentCode2.
            /// </summary>
            NONE = 13000,
            /// <summary>
            /// ◯◯（子ども（声かけ等））犯罪
            /// </summary>
            CHILD_CRIME = 13020,
            /// <summary>
            /// ◯◯（声かけ等）犯罪
            /// </summary>
            ADALT_CRIME = 13021,
            /// <summary>
            /// ◯◯（ひったくり）（特定）強盗（コンビニ強盗）
            /// </summary>
            ETC_CRIME = 13003
        }

        /// <summary>
        /// Separators Logo uses to cut City; only the text before the first of these characters
        /// becomes the logo.
        /// </summary>
        public static char[] ReplaceChars = { '市', '区', '群' };

        #region Bind Properties
        // data from rest api 

        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("body")]
        public string Body { get; set; }
        [JsonProperty("category_code")]
        public int CategoryCode { get; set; }
        /// <summary>
        /// IncidentCode2 feeds NewCrimeColor, TextColor and IsCricle, while CategoryCode feeds
        /// DangerClimeName and ClimeColor, so the two codes select from different tables.
        /// </summary>
        [JsonProperty("incident2")]
        public int IncidentCode2 { get; set; }
        [JsonProperty("police_code")]
        public int PoliceCode { get; set; }
        [JsonProperty("city_code")]
        public int CityCode { get; set; }
        [JsonProperty("city")]
        public string City { get; set; }
        [JsonProperty("address_code")]
        public string AddressCode { get; set; }
        [JsonProperty("address")]
        public string Address { get; set; }
        [JsonProperty("registration")]
        public DateTime Registration { get; set; }

        /// <summary>
        /// Lng and Lat are read on their own, apart from Geometry, and IsCricle checks only these
        /// two.
        /// </summary>
        [JsonProperty("lng")]
        public double Lng { get; set; }
        [JsonProperty("lat")]
        public double Lat { get; set; }
        [JsonProperty("geometry")]
        public Geometry Geometry { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling member's name when no name is passed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region override Property 
        /// <summary>
        /// Starts at 11 and is written only by the Logo getter, which sets it to 10; nothing in
        /// this class sets it back.
        /// </summary>
        private int _LogoFontSize = 11;

        [JsonIgnore]
        public string IncidentNote
        {
            get
            {
                // Prefers Address and falls back to City when Address is null or empty. With
                // CategoryCode 13005 and Address "X" the result is "Xで強盗が発生しました。". Any code other
                // than 13005 or 13009 leaves the crime name empty.
                string location = string.IsNullOrEmpty(this.Address) == true ? this.City : this.Address;
                return location + "で" + this.DangerClimeName + "が発生しました。";
            }
        }
        [JsonIgnore]
        public int LogoFontSize
        {
            get { return _LogoFontSize; }
        }
        [JsonIgnore]
        public string Logo
        {
            get
            {
                // A null or empty City yields an empty logo and leaves the font size untouched.
                if (string.IsNullOrEmpty(this.City))
                {
                    return "";
                }

                // Example: City "ABCD市EF区" splits into "ABCD", "EF" and an empty string, and only
                // "ABCD" is used; a City that begins with a separator gives an empty first piece
                // and so an empty logo.
                string[] citys = this.City.Split(ReplaceChars);
                if (citys.Length > 0)
                {
                    string logo = citys[0];

                    // Names of four or more characters are broken after the second character and
                    // drawn smaller: "ABCD" becomes "AB", a newline, then "CD", with size 10,
                    // while "ABC" stays on one line.
                    if (logo.Length >= 4)
                    {
                        logo = logo.Insert(2, "\n");
                        _LogoFontSize = 10;
                        // Invoked with the literal name because OnPropertyChanged called from this
                        // getter would fill in "Logo" as the caller name.
                        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LogoFontSize"));
                    }
                    return logo;
                }
                else
                {
                    return "";
                }
            }
        }
        [JsonIgnore]
        public string DangerClimeName
        {
            get
            {
                // Only 13005 and 13009 have names; every other category, including 0 from a
                // missing field, gives an empty string.
                switch (this.CategoryCode)
                {
                    case 13005:
                        return "強盗";
                    case 13009:
                        return "通り魔";
                    default:
                        return "";
                }
            }
        }

        [JsonIgnore]
        public NewCrimeType NewIncdentType
        {
            get
            {
                // Name must be non-null, since Replace is called on it directly. Normalizing 子供 to
                // 子ども first lets both spellings match the markers below, which use ASCII
                // parentheses.
                string incidentName = this.Name.Replace("子供", "子ども");
                // Checked first, so a name holding both (ひったくり) and another marker is always
                // ETC_CRIME.
                if (incidentName.Contains("(ひったくり)"))
                {
                    return NewCrimeType.ETC_CRIME;
                }

                // Order matters here. "(子ども(声かけ等))" contains "(声かけ等)", so this check must run
                // before the adult one further down, or a child case would be classed ADALT_CRIME.
                // The same holds for the two 公然わいせつ markers.
                if (incidentName.Contains("(子ども(声かけ等))"))
                {
                    return NewCrimeType.CHILD_CRIME;
                }

                if (incidentName.Contains("(子ども(暴行))"))
                {
                    return NewCrimeType.CHILD_CRIME;
                }

                if (incidentName.Contains("(子ども(公然わいせつ))"))
                {
                    return NewCrimeType.CHILD_CRIME;
                }
                if (incidentName.Contains("(公然わいせつ)"))
                {
                    return NewCrimeType.ADALT_CRIME;
                }
                if (incidentName.Contains("(強盗)"))
                {
                    return NewCrimeType.ETC_CRIME;
                }

                if (incidentName.Contains("(声かけ等)"))
                {
                    return NewCrimeType.ADALT_CRIME;
                }

                return NewCrimeType.NONE;
            }
        }

        [JsonIgnore]
        public Color NewCrimeColor
        {
            get
            {
                // Keyed on IncidentCode2, not CategoryCode; 13020 and the default share one color,
                // so unknown codes look like the child case.
                switch (this.IncidentCode2)
                {
                    // 子どもに対する声かけ」
                    case 13020:
                        return Color.FromHex("FF6464");
                    // 大人に対する声かけ」
                    case 13021:
                        return Color.FromHex("2CB32C");
                    case 13022:
                        return Color.FromHex("87CEEB");

                    case 13010:
                        return Color.FromHex("#FFB163");
                    default:
                        return Color.FromHex("FF6464");
                }
            }
        }
        [JsonIgnore]
        public Color TextColor
        {
            get
            {
                // Same keys as NewCrimeColor except 13010, which has no case here and falls to the
                // default.
                switch (this.IncidentCode2)
                {
                    // 子どもに対する声かけ」
                    case 13020:
                        return Color.FromHex("FFAEAE");
                    // 大人に対する声かけ」
                    case 13021:
                        return Color.FromHex("B1D1B1");
                    case 13022:
                        return Color.FromHex("EDF9FE");


                    default:
                        return Color.FromHex("FFAEAE");
                }
            }
        }

        [JsonIgnore]
        public Color ClimeColor
        {
            get
            {
                // 13005, 13009 and any unlisted code all return Red.
                switch (this.CategoryCode)
                {
                    case 13001:
                        return Color.SkyBlue;
                    case 13002:
                        return Color.Green;
                    case 13003:
                        return Color.Pink;
                    case 13004:
                        return Color.Purple;
                    case 13005:
                        return Color.Red;
                    case 13009:
                        return Color.Red;
                    default:
                        return Color.Red;
                }
            }
        }

        #endregion

        public bool IsCricle()
        {
            // True only when both coordinates are strictly positive and IncidentCode2 is 13020.
            // Lat 35.6 and Lng 139.7 with 13020 give true, while a zero or negative coordinate
            // gives false.
            if (this.Lat > 0 && this.Lng > 0 && this.IncidentCode2 == 13020)
            {
                return true;
            }
            return false;
        }

    }
}
