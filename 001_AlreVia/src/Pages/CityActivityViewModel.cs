/*
 * Holds a page's selected segment and term and raises change notifications so bound views refresh.
 * IsSelectedRanking and IsSelectedMap have no fields of their own and are computed from the
 * segment value, so only segment 0 or 1 sets either flag. Both setters notify even when the value
 * is unchanged.
 */
using System.ComponentModel;

namespace AlreVia.Pages
{
    public class CityActivityViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int selectedSegment;
        public int SelectedSegment
        {
            get { return selectedSegment; }
            set
            {
                selectedSegment = value;
                OnPropertyChanged("SelectedSegment");
                // The derived flags must be announced here too, or views bound to them would keep
                // showing the old segment.
                OnPropertyChanged("IsSelectedRanking");
                OnPropertyChanged("IsSelectedMap");
            }
        }

        public bool IsSelectedRanking
        {
            get { return selectedSegment == 0; }
        }

        public bool IsSelectedMap
        {
            get { return selectedSegment == 1; }
        }

        private int selectedTerm = 1;
        public int SelectedTerm
        {
            get { return selectedTerm; }
            set
            {
                selectedTerm = value;
                OnPropertyChanged("SelectedTerm");
            }
        }
    }
}
