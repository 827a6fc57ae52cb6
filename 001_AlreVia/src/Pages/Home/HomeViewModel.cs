/*
 * View model for the home screen. It holds the collection of home views as ItemsSource and raises
 * PropertyChanged whenever that collection is replaced, so bindings pick up the new instance.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.ComponentModel;

namespace AlreVia.Pages.Home
{
    /// <summary>
    /// ホームページ
    /// </summary>
    public class HomeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// ホームページコンストラクタ
        /// </summary>
        public HomeViewModel(ObservableCollection<AbstructHomeView> views)
        {
            ItemsSource = views;
            MyCommand = new Command(() =>
            {
                //MyCommand を使いたいので、このメソッドを作って、 関連付ける必要がある
            });
        }

        private ObservableCollection<AbstructHomeView> _itemsSource;
        public ObservableCollection<AbstructHomeView> ItemsSource
        {
            get => _itemsSource;
            set
            {
                _itemsSource = value;
                // Raised only when the collection reference is replaced; adding or removing items
                // is reported by the ObservableCollection itself.
                OnPropertyChanged(nameof(ItemsSource));
            }
        }

        public Command MyCommand { get; protected set; }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising the event when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion PropertyChanged
    }
}
