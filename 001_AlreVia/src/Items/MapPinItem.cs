/*
 * Base record for a map pin read from JSON, extended by MapStoreItem and PoliceStationItem; only
 * IsToggled notifies bound views of changes.
 */
using Newtonsoft.Json;
using AlreVia.Http;
using System.ComponentModel;

namespace AlreVia.Items
{
    public class MapPinItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Id is read as a double here, not an int.
        /// </summary>
        [JsonProperty("id")]
        public double Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("tel")]
        public string Tel { get; set; }

        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        
        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("group")]
        public string Group { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// True when Icon holds any text.
        /// </summary>
        public bool HasIcon {
            get {
                return !string.IsNullOrEmpty (this.Icon);
            }
        }

        /// <summary>
        /// Public backing store for IsToggled; writing it directly changes the value without
        /// raising PropertyChanged.
        /// </summary>
        public bool _IsToggled{ set;get;}
        /// <summary>
        /// Setting IsToggled raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsToggled
        {
            set
            {
                _IsToggled = value;
                OnPropertyChanged(nameof(IsToggled));
            }
            get
            {
                return _IsToggled;
            }
        }

        //xamarin.form.map.pinを流用する為です
        [JsonIgnore]
        public object Tag { get; set; }

        /// <summary>
        /// Takes the name explicitly, so callers pass nameof(...).
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
