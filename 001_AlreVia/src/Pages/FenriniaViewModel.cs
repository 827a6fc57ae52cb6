/*
 * A binding source that exposes a view collection and a command, and raises PropertyChanged
 * whenever the collection reference is replaced. The collection is assigned through its property,
 * so construction also raises the event.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace AlreVia.Pages {
    public class FenriniaViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        private ObservableCollection<View> myItemsSource;

        public FenriniaViewModel(ObservableCollection<View> views) {
            MyItemsSource = views;
            MyCommand = new Command(() => {

            });
        }
        

        public ObservableCollection<View> MyItemsSource {
            get { return myItemsSource; }
            set {
                // Raises the event even when the same collection is assigned again; changes inside
                // the collection are not reported here.
                myItemsSource = value;
                OnPropertyChanged(nameof(MyItemsSource));
            }
        }


        public Command MyCommand { get; protected set; }

        protected virtual void OnPropertyChanged(string propertyName) {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
