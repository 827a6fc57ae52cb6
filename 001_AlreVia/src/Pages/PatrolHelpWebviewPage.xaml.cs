/*
 * Shows a web page in a modal page. The constructor stores the title and URL and starts watching
 * the web view's size. The load step later removes the error placeholder and points the web view
 * at the URL. The size handler fixes the view's height on the first two size changes and then
 * stops listening.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatrolHelpWebviewPage : BaseContentPage
    {
        private string Host { get; set; }
        bool IsFirstChanged = false;

        private string Url { get; set; }

        public PatrolHelpWebviewPage(string title, string url)
        {
            InitializeComponent();
            this.Title = title;
            Url = url;
            // new Uri throws on a null or relative string, so callers must pass an absolute URL.
            Host = new Uri(url).Host;
            Web.SizeChanged += Handle_SizeChanged;
        }

        protected override async Task<bool> LoadingAsync()
        {
            await Task.Delay(50);
            // BeginInvokeOnMainThread only queues this work, so the method returns true before the
            // source is actually set.
            Device.BeginInvokeOnMainThread(() =>
            {
                Body.Children.Remove(LoadingError);
                Web.Source = Url;
            });
            return true;
        }

        void Handle_SizeChanged(object sender, System.EventArgs e)
        {
            var view = sender as View;
            view.HeightRequest = view.Height;
            view.VerticalOptions = LayoutOptions.Start;

            // The first call only sets the flag. The second call unsubscribes, so the height is
            // fixed on exactly two size changes.
            if (!IsFirstChanged)
            {
                IsFirstChanged = true;
            }
            else
            {
                view.SizeChanged -= Handle_SizeChanged;
            }
        }

        public void RegisterAction(Action<String> callback)
        {
            Web.RegisterAction(callback);
        }

        void Handle_Navigating(object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
        }

        void FinishNavigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
        }

        async void Clsoe_Clicked(object sender, System.EventArgs e)
        {
            // 閉じる
            await Navigation.PopModalAsync(false);
        }
    }
}
