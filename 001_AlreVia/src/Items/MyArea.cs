/*
 * Stores a chosen area both in SQLite and as JSON, with a subclass that adds change notification
 * for binding.
 */
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;



namespace AlreVia.Items
{
    public class MyArea
    {
        /// <summary>
        /// Order is the SQLite primary key and maps to the JSON key "int", not "order".
        /// </summary>
        [PrimaryKey,JsonProperty("int")]
        public int Order { get; set; }
        [JsonProperty("code")]
        public int Code { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class VmMyArea : MyArea, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is given.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
