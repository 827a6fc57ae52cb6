/*
 * Shows a checklist of Tokyo cities, lets the user pick at most three as "my areas", and stores
 * them in the local database before moving to the next welcome page. LoadingAsync shows the
 * loading view, downloads and caches the area list file if it is not already stored, builds Area
 * items from the city list and binds them, then swaps in the main content. Tapping a row toggles
 * its IsChecked, which raises Changed, and Area_Changed enforces the limit. Handle_Clicked_Next
 * replaces the stored areas with the checked ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using AlreVia.Http;
using AlreVia.LocalDatabase;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Welcome
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WelcomePage2 : BaseContentPage
	{
		#region アプリのエリア
		/// <summary>
		/// Bindable row item. IsChecked raises Changed for the limit check as well as
		/// PropertyChanged for the UI.
		/// </summary>
		public class Area : INotifyPropertyChanged
		{
            private int _Code;
            private string _Name;
		    private bool isChecked = false;

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Starts with an empty delegate, so Changed can be raised even when nothing has
            /// subscribed.
            /// </summary>
            public event EventHandler<EventArgs> Changed = delegate { };

            public Area(int code, string name)
            {
                _Code = code;
                _Name = name;
            }

            public int Code
			{
				get { return _Code; }
                set
                {
                    if (_Code != value)
                    {
                        _Code = value;
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Code)));
                    }
                }
            }

			public string Name
			{
				get { return _Name; }
                set
                {
                    if (_Name != value)
                    {
                        _Name = value;
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
                    }
                }
            }

			public bool IsChecked
			{
				get { return isChecked; }
				set
				{
					// Events fire only when the value actually changes, so setting the current
					// value again raises nothing.
					if (isChecked != value)
					{
						isChecked = value;
						Changed?.Invoke(this, null);
						PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
					}
				}
			}
		}
        #endregion
		/// <summary>
		/// Stays null until LoadingAsync succeeds. The event handlers below read it.
		/// </summary>
		private ObservableCollection<Area> MyAreas = null;
		#region コンストラクタ
		public WelcomePage2()
        {
			InitializeComponent();

			Content = Loading;
        }
        #endregion
        #region 表示設定
        protected override async Task<bool> LoadingAsync()
        {
			Device.BeginInvokeOnMainThread(() =>
			{
				Content = Loading;
			});

			await Task.Delay(250);

            // The list is downloaded only when no cached copy exists. A failed response shows
            // LoadingError and returns false without building the list.
            if (!App.FileService.ExistsFile("area", "list.tsv"))
            {
                string rsp = await WebRequest.GetAsync(WebRequest.GetAcceselUrl("map/area/list.tsv", false));

                if (!WebRequest.CheckResponse(rsp))
                {
                    Content = LoadingError;
                    return false;
                }

                App.FileService.SaveData("area", "list.tsv", rsp);
            }

			// 東京のみとする
			var cities = Functions.GetTokyoCities();
            var areas = new ObservableCollection<Area>();
            foreach (var x in cities)
            {
                var area = new Area(x.Code, x.Name);
                area.Changed += Area_Changed;
                areas.Add(area);
            }

            // Keeps the same collection in the field and as ItemsSource, so the checks made in the
            // UI are what the handlers count.
            List.ItemsSource = MyAreas = areas;

            Device.BeginInvokeOnMainThread(() => {
                Content = MainContents;
            });

            return true;
        }
		#endregion
		#region イベント
        private void Area_Changed(object sender, EventArgs e)
        {
            // Example: with three checked, tapping a fourth gives 4, so the alert shows and it is
            // unchecked. That unchecking raises Changed again with a count of 3, so no second
            // alert appears.
            int cnt = MyAreas.Where(x => x.IsChecked).Count();
            if (cnt > 3)
            {
                DisplayAlert(Localization.Translate.Value("AppName"), "マイエリアは、最大３箇所までの指定となっています。", Localization.Translate.Value("OK"));

                (sender as Area).IsChecked = false;
            }
		}

		void Handle_Clicked_Next(object sender, EventArgs e)
        {
			using (var db = new DBMyArea())
			{
				// Clears all stored areas first, so the saved set matches the current checks. With
				// none checked, the store is left empty.
				db.Delete();

				// マイエリアを保存する
				foreach (var x in MyAreas.Where(x => x.IsChecked).ToList())
				{
					// Order is set to the area code, not to the order in which areas were tapped.
					var item = new Items.MyArea
					{
						Order = x.Code,
                        Code = x.Code,
						Name = x.Name,
					};
					db.SaveItem(item, true);
                }
			}

			//保存処理が成功した際
			Navigation.PushAsync(new WelcomePage3());
		}

		void List_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection keeps the row from staying highlighted. The tap only toggles
            // the check.
            List.SelectedItem = null;

            var item = e.Item as Area;
            item.IsChecked = !item.IsChecked;
		}
		#endregion
	}
}
