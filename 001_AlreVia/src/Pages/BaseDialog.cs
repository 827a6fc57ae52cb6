/*
 * Popup dialog that pages through ListItems by index and shows a counter of the form
 * "total件中position件目". It can share the current item by mail, LINE or Twitter through the
 * IExternalLink dependency service. It also closes itself and opens links. IndexOfData is the
 * single place that moves the index and refreshes the counter, and the next, previous and share
 * handlers all read ListItems, so that array must be set first.
 */
using System;
using System.Windows.Input;
using AlreVia.Items;
using AlreVia.Localization;
using AlreVia.Service;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlreVia.Pages
{
    public class BaseDialog : PopupPage
    {
        public AddressItems[] ListItems { get; set; }

        public View MainView { get; set; }

        /// <summary>
        /// This value changes only through IndexOfData, which keeps it in step with Counter.
        /// </summary>
        protected int ViewIndex { get; private set; }

        public static readonly BindableProperty CounterProperty =
            BindableProperty.Create(propertyName: "Counter",
                                    returnType: typeof(string),
                                      declaringType: typeof(BaseDialog),
                                      defaultValue: null);

        public string Counter
        {
            get { return (string)GetValue(CounterProperty); }
            // OnPropertyChanged takes the name "Counter" from the caller, so bound labels update.
            set { SetValue(CounterProperty, value); OnPropertyChanged(); }
        }

        public static readonly BindableProperty MapViewProperty =
            BindableProperty.Create(propertyName: "MapView",
                                    returnType: typeof(bool),
                                      declaringType: typeof(BaseDialog),
                                      defaultValue: false);

        public bool MapView
        {
            get { return (bool)GetValue(MapViewProperty); }
            set { SetValue(MapViewProperty, value); OnPropertyChanged(); }
        }

        /// <summary>
        /// The command parameter must be an absolute URI string, because it is parsed with new
        /// Uri(url) before the browser opens.
        /// </summary>
        public ICommand OpenUrlCommand { get; private set; } = new Command<string>((url) =>
        {
            Browser.OpenAsync(new Uri(url));
        });

        public BaseDialog(bool mapView = false)
        {
            this.MapView = mapView;
        }

        protected virtual void IndexOfData(int index)
        {
            ViewIndex = index;
            // The position shown is 1-based. For example, index 2 of 5 items gives
            // "5件中3件目を表示中...".
            Counter = string.Format("{0}件中{1}件目を表示中...", ListItems.Length, (index + 1));
        }

        protected void Handle_Clicked_Next(object sender, EventArgs e)
        {
            var index = ViewIndex + 1;
            // Paging wraps forward. With 5 items, index 4 + 1 = 5 becomes 0.
            if (index >= ListItems.Length)
            {
                index = 0;
            }
            IndexOfData(index);
        }

        protected void Handle_Clicked_Prev(object sender, EventArgs e)
        {
            var index = ViewIndex - 1;
            // Paging wraps backward. From index 0 with 5 items, -1 becomes 4.
            if (index < 0)
            {
                index = ListItems.Length - 1;
            }
            IndexOfData(index);
        }

        protected async void Handle_Clicked_Share(object sender, EventArgs e)
        {
            var action = await Application.Current.MainPage.DisplayActionSheet(Translate.Value("SelectShareApp"), Translate.Value("Close"), null,
                                                    Translate.Value("ApplicationMail"),
                                                    Translate.Value("ApplicationLine"),
                                                    Translate.Value("ApplicationTwitter"));

            // A null action means the sheet was dismissed without a choice. Both that case and
            // Close end the handler.
            if (action == null || action.Equals(Translate.Value("Close"))) return;

            // Only the item currently on display is shared.
            var title = ListItems[ViewIndex].Title;
            var body = ListItems[ViewIndex].Body;

            if (action.Equals(Translate.Value("ApplicationLine")))
            {
                if (!DependencyService.Get<IExternalLink>().SendLine(ExternalLink.BuildBodyMessage("line://msg/text/", title, body)))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Application.Current.MainPage.DisplayAlert(Translate.Value("AppName"), Translate.Value("AlerLine"), "OK");
                    });
                }
            }
            else if (action.Equals(Translate.Value("ApplicationTwitter")))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The Twitter text is built with an empty prefix.
                    DependencyService.Get<IExternalLink>().SendTwitter(ExternalLink.BuildBodyMessage("", title, body));
                });
            }
            else if (action.Equals(Translate.Value("ApplicationMail")))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DependencyService.Get<IExternalLink>().SendMail(title, body);
                });
            }
        }

        protected void Handle_Clicked(object sender, EventArgs e)
        {
            // The click is ignored when App.Processing reports that no run is possible.
            if (!App.Processing.RunPossible()) return;

            // The dialog pops only when the popup stack is non-empty, which avoids popping from an
            // empty stack.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PopPopupAsync(false);
                });
            }
        }

        protected void Handle_Clicked_Links(object sender, EventArgs e)
        {
            // The link target is read from the sender's ClassId. A null or empty ClassId opens
            // nothing, and the sender must be a View.
            var view = sender as View;
            if (!string.IsNullOrEmpty(view.ClassId))
            {
                Launcher.OpenAsync(new Uri(view.ClassId));
            }
        }
    }
}
