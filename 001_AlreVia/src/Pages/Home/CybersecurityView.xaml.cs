/*
 * Shows a home tab that downloads a cybersecurity JSON document, binds it as the view's
 * BindingContext and sizes its tiles to fill the width. Refresh works out the column count and the
 * tile size from the current Width, fetches and deserializes the JSON, and switches
 * PullToRefreshLayout between ScrollView and LoadingError. Pulling down runs Refresh and then
 * stops the spinner. Tapping an item opens a web page, launches an outside link or pushes a video
 * page, each after App.Processing.RunPossible allows it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Localization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CybersecurityView : AbstructHomeView
    {
        /// <summary>
        /// Smallest tile width; Refresh divides the usable width by it to get the number of
        /// columns.
        /// </summary>
        const int videoCollectionWidth = 150;


        /// <summary>
        /// Bindable so tiles in the XAML can take their size from ButtonSize, which Refresh sets
        /// one way.
        /// </summary>
        public static readonly BindableProperty ButtonSizeProperty =
            BindableProperty.Create(propertyName: "ButtonSize",
                                    returnType: typeof(double),
                                    declaringType: typeof(CybersecurityView),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.OneWay);
        public double ButtonSize
        {
            set { SetValue(ButtonSizeProperty, value); }
            get { return (double)GetValue(ButtonSizeProperty); }
        }

        public CybersecurityView()
        {
            InitializeComponent();
            // Runs Refresh on a pull, shows the network error modal if Refresh returns false, then
            // clears the refreshing spinner.
            PullToRefreshLayout.Command = new Command(async () =>
            {
                bool result = await Refresh();
                if (!result)
                {
                    Functions.ModalErrorMessage(null,
                                                "NetworkError".Value(),
                                                "LoadingNetworkError".Value(),
                                                false);
                }

                PullToRefreshLayout.IsRefreshing = false;

            });
        }
        public override async Task<bool> Refresh()
        {

            double fullWidth = (Width - 2);
            // The divisor is videoCollectionWidth (150). A width of 752 gives 750 / 150 = 5
            // columns.
            int collums = (int)(fullWidth / videoCollectionWidth);

            // The width is shared evenly across the columns, less a 2-unit margin: 750 / 5 = 150,
            // floored, minus 2 gives 148 per tile.
            ButtonSize = Math.Floor(fullWidth / collums) - 2;

            // The JSON address is built by WebRequest.GetUrl from the relative path
            // json/cyber_security.json.
            string jsonString = await WebRequest.GetAsync(WebRequest.GetUrl("json/cyber_security.json", false));

            if (WebRequest.DeserializeObject(jsonString,
                                             out CyberSecurity result))
            {
                BindingContext = result;
                // A refresh that failed before left LoadingError in place of the list.
                PullToRefreshLayout.Content = ScrollView;
            }
            else
            {
                // On a failed parse, the error view and the stopped spinner are set on the main
                // thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    PullToRefreshLayout.Content = LoadingError;
                    PullToRefreshLayout.IsRefreshing = false;
                });
            }

            // The Loading and LoadingError placeholders are taken out of Children after a refresh,
            // whether the parse succeeded or failed.
            Device.BeginInvokeOnMainThread(() =>
            {
                Children.Remove(LoadingError);
                Children.Remove(Loading);
            });

            return true;
        }

        /// <summary>
        /// Reads the tapped item's ItemContent from the sender and sends it on by the host of its
        /// LinkUrl.
        /// </summary>
        void Handle_Cybersecurity_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }

            if (Functions.DeserializeItems(sender, out ItemContent itemContent))
            {
                // Links that are missing or not absolute URIs are ignored.
                if (!Uri.TryCreate(itemContent.LinkUrl, UriKind.Absolute, out Uri uri))
                {
                    return;
                }

                // Links on WebRequest.HOST_NAME open in an in-app WebPage built from the item's
                // Url, with the view's bar colors; other hosts go to Launcher.OpenAsync, which is
                // not awaited.
                if (uri.Host.Equals(WebRequest.HOST_NAME))
                {
                    HomePage.NaviPagePushed(new WebPage(itemContent.Title, WebRequest.GetUrl(itemContent.Url, false))
                    {
                        BarBackgroundColor = ThemeColor,
                        BarTextColor = ForeColor
                    }, App.Animation);
                }
                else
                {
                    Launcher.OpenAsync(uri);
                }
            }
        }

        /// <summary>
        /// A tapped video collection item pushes a VideoInfoPage for that item, using the same
        /// RunPossible check and bar colors.
        /// </summary>
        void Handle_Collection_Clicked(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible())
            {
                return;
            }

            if (Functions.DeserializeItems(sender, out ItemContent itemContent))
            {
                HomePage.NaviPagePushed(new VideoInfoPage(itemContent)
                {
                    BarBackgroundColor = ThemeColor,
                    BarTextColor = ForeColor
                }, App.Animation);
            }
        }

    }
}
