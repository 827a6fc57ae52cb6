/*
 * Shows a popup that lists the screens the app can open at start-up and saves the one the user
 * checks. The constructor builds five bindable items, marks the one matching the stored start-up
 * index as checked, and binds the list to the SelectItems layout. When a check box turns on, every
 * other item is unchecked and the new index is saved. The close handler dismisses the popup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Settings.StartUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartUpPage : BaseContentPage
    {
        /// <summary>
        /// Row model for one start-up choice; its check state drives both the check box and whether
        /// the row is enabled.
        /// </summary>
        private class StartUpSelectItem : INotifyPropertyChanged
        {
            public int Index { get; set; }
            public string Name { get; set; }
            public string Icon { get; set; }
            private bool _IsCehcked { get; set; }
            public bool IsCehcked
            {
                get { return _IsCehcked; }
                set
                {
                    _IsCehcked = value;
                    OnPropertyChanged("IsCehcked");
                    // IsEnabled is computed from _IsCehcked, so bound views only refresh it if
                    // this notification is raised alongside IsCehcked.
                    OnPropertyChanged("IsEnabled");
                }
            }
            public bool IsEnabled => !_IsCehcked;

            public StartUpSelectItem(int index, string name, string icon) {
                Index = index;
                Name = name;
                Icon = icon;
                IsCehcked = Config.UserSettings.START_UP_PAGE == index;
            }

            public event PropertyChangedEventHandler PropertyChanged;
            protected virtual void OnPropertyChanged(string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private List<StartUpSelectItem> SelectContents = new List<StartUpSelectItem>();

        public StartUpPage()
        {
            InitializeComponent();
            var defalutPage = Config.UserSettings.START_UP_PAGE;

            // The index given here is compared with START_UP_PAGE and saved, so each row's check
            // box ClassId must carry the same number.
            SelectContents.Add(new StartUpSelectItem(0, "ホーム", "ic_toolbar_home"));
            SelectContents.Add(new StartUpSelectItem(1, "痴漢撃退", "ic_toolbar_phone"));
            SelectContents.Add(new StartUpSelectItem(2, "ブザー", "ic_toolbar_buzzer"));
            SelectContents.Add(new StartUpSelectItem(3, "ココ通知", "ic_navbar_fenrinia"));
            SelectContents.Add(new StartUpSelectItem(4, "マップ", "ic_toolbar_map"));
            BindableLayout.SetItemsSource(SelectItems, SelectContents);
        }

        void Handle_Clicked(object sender, EventArgs e)
        {
            // The returned task is discarded, and the popup closes without animation.
            _ = Navigation.PopPopupAsync(false);
        }

        void CheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // Uncheck events return here, including those raised when the loop below clears the
            // other items, so the save runs only once per selection.
            if (!e.Value) return;
            // If ClassId is missing or not an integer, nothing is unchecked and nothing is saved.
            if (int.TryParse((sender as View).ClassId, out int v)) {
                foreach (var item in SelectContents) {
                    // Checking index 2, for example, clears items 0, 1, 3 and 4 and leaves 2
                    // checked.
                    if (item.Index != v) {
                        item.IsCehcked = false;
                    }
                }
                Config.UserSettings.ChangeStartUpPage(v);
            }
        }
    }
}
