/*
 * Channel row stored by primary key Id, whose bookmark state notifies bindings when it changes.
 */
using Newtonsoft.Json;
using SQLite;
using System.ComponentModel;

namespace AlreVia.Items
{
    public class ChannelContents : INotifyPropertyChanged
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsEnabled { get; set; }
        public int SortOrder { get; set; }

        private bool _IsBookMark;

        /// <summary>
        /// JsonIgnore leaves it out of JSON only; changes raise events for this property and for
        /// "BookMarkIcon", and setting the same value raises none.
        /// </summary>
        [JsonIgnore]
        public bool IsBookMark
        {
            get => _IsBookMark;
            set
            {
                if (_IsBookMark != value)
                {
                    _IsBookMark = value;
                    OnPropertyChanged(nameof(IsBookMark));
                    OnPropertyChanged("BookMarkIcon");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
