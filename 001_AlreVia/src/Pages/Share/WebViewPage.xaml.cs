using AiForms.Effects;
using CarouselView.FormsPlugin.Abstractions;
using AlreVia.Http;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using TimeZoneConverter;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static AlreVia.Http.WebRequest;

namespace AlreVia.Pages.Share
{
    public partial class WebViewPage : BaseContentPage
    {
        bool PopNavigationg;
        bool IsCloseButton;
        public WebViewPage()
        {
            InitializeComponent();
        }

        public WebViewPage(string title, string url, bool isCloseButton = false, bool popNavigationg = false)
        {
            InitializeComponent();

            PopNavigationg = popNavigationg;
            IsCloseButton = isCloseButton;

            if (!IsCloseButton)
            {
                ToolbarItems.Clear();
            }

            // The loading overlay covers the whole page until the first successful navigation
            // removes it.
            Body.Children.Add(Loading, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

            Title = title;
            Web.Source = new Uri(url);
        }

        private void Handle_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Result == WebNavigationResult.Success)
            {
                Body.Children.Remove(Loading);
                // Removing first keeps a single subscription however often Navigated succeeds;
                // hooking only after the first load lets the initial Source load through.
                Web.Navigating -= Web_Navigating;
                Web.Navigating += Web_Navigating;
            }
        }

        private void Web_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if (Device.RuntimePlatform.Equals("Android") && e.Url.ToLower().EndsWith(".pdf"))
            {
                Xamarin.Essentials.Launcher.OpenAsync(e.Url);
                e.Cancel = true;
                return;
            }

            // Every digit in the URL is taken: tel:03-1234-5678 becomes 0312345678, which matches
            // 0 plus 1 to 9 digits.
            string call = Regex.Replace(e.Url, "[^0-9]", "");
            if (Regex.IsMatch(call, @"\A0\d{1,9}\z"))
            {
                Functions.CallPhone(call);
                e.Cancel = true;
                return;
            }

            // Links off the site, or to the action or accelerator addresses, open outside the app.
            if (!e.Url.Contains(ALREVIA_URL)
                || e.Url.Contains(ACTION_URL) || e.Url.Contains(ALREVIA_ACEERATOR_URL))
            {
                Xamarin.Essentials.Launcher.OpenAsync(e.Url);
                e.Cancel = true;
                return;
            }

            // Each in-site link then opens as a new pushed page instead of in place.
            if (PopNavigationg)
            {
                Navigation.PushAsync(new WebViewPage(Web.Title, e.Url, IsCloseButton, PopNavigationg), App.Animation);
                e.Cancel = true;
            }
        }

        private void View_SizeChanged(object sender, EventArgs e)
        {
            Functions.ViewSizeChanged(sender, e);
        }
    }
}
