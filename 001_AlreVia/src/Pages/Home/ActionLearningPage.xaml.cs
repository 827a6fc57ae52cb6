/*
 * Shows a list of e-learning items bound to ActionLearningList and handles taps on those items, on
 * a special-info link and on an effort list. Each handler first checks App.Processing.RunPossible
 * and returns at once if it reports false. Learning items either play as a movie in a modal page
 * after a confirmation alert or open in the external browser, and both paths award a point through
 * IncoPoint. Effort items open their file in a platform PDF view pushed onto the navigation stack.
 */
using System;
using System.Collections.Generic;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Localization;
using AlreVia.Service;
using Xamarin.Forms;

namespace AlreVia.Pages.Home
{
    public partial class ActionLearningPage : BaseContentPage
    {
        public ActionLearningPage(List<Elearnings> elearnings)
        {
            InitializeComponent();
            // Because a plain List does not raise change notifications, items added to it after
            // this call are not shown.
            BindableLayout.SetItemsSource(ActionLearningList, elearnings);
        }

        private void Handle_SagiInfo_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }
            App.OpenBrowser(new Uri(WebRequest.GetActionUrl("tokushu", false)));
        }

        private async void Handle_Learning_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }
            var view = sender as View;
            if (view == null)
            {
                return;
            }
            var item = view.BindingContext as ElearningContents;
            if (item == null)
            {
                return;
            }
            // LinkType 0 plays in the app after confirmation, 1 opens the browser with no prompt,
            // and any other value does nothing.
            switch (item.LinkType)
            {
                case 0:
                    if (await DisplayAlert(Translate.Value("AppName"), "動画が再生されます(" + item.Time + ")。\nよろしいでしょうか。", Translate.Value("YES"), Translate.Value("NO")))
                    {
                        // The point is awarded only when the user answers YES, before the movie
                        // page opens.
                        IncoPoint.Controller.PointUp("ActionMovie", 1, false);
                        NavigationMovie(item.Url, item.Name, true);
                    }
                    break;
                case 1:
                    IncoPoint.Controller.PointUp("ActionMovie", 1, false);
                    App.OpenBrowser(new Uri(item.Url));
                    break;
            }
        }

        private void Handle_ActionEffortList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }
            var effort = e.Item as Effort;
            if (effort == null)
            {
                return;
            }
            // The file path is built as "files/{FileUrl}" and resolved through GetActionUrl; if
            // the platform viewer returns null, nothing is pushed.
            View pdfView = DependencyService.Get<IPdfViewer>(DependencyFetchTarget.GlobalInstance).Get(effort.Name, WebRequest.GetActionUrl(string.Format("files/{0}", effort.FileUrl), false));
            if (pdfView != null)
            {
                pdfView.HorizontalOptions = LayoutOptions.FillAndExpand;
                pdfView.VerticalOptions = LayoutOptions.FillAndExpand;
                Navigation.PushAsync(new PdfViewPage("参加企業情報", pdfView), App.Animation);
            }
        }

        private void NavigationMovie(string url, string title, bool isActionUrl = true)
        {
            // With isActionUrl true the url is treated as relative and resolved through
            // GetActionUrl; with false it is used as given.
            var moviePage = new MoviePage(isActionUrl ? WebRequest.GetActionUrl(url, false) : url) { Title = title };
            // The movie page is wrapped in an orange DialogNavigationPage and pushed modally
            // without animation.
            Navigation.PushModalAsync(new DialogNavigationPage(moviePage, Color.Orange), false);
        }
    }
}
