/*
 * Pairs a search box with a hosted MapSearchView, filtering that view's search items as the user
 * types and sending taps from both lists out through one public event. Only the constructor that
 * takes a MapSearchView wires up data and handlers; the parameterless one just builds the XAML
 * layout.
 */
using AlreVia.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapSearchPage : BaseContentPage
    {
        /// <summary>
        /// Starts with an empty handler, so raising it works even when nobody has subscribed.
        /// </summary>
        public event EventHandler<ItemTappedEventArgs> ListItemTapped = (a, b) => { };

        private List<MapSearchItems> SearchItems;
        private MapSearchView MapSearchView;
        private MapSearchView CurrentView;
        public MapSearchPage()
        {
            InitializeComponent();
        }

        public MapSearchPage(MapSearchView mapSearchView)
        {
            InitializeComponent();
            if (DesignMode.IsDesignModeEnabled)
                return;

            if (Device.RuntimePlatform.Equals("Android"))
            {
                Search.HeightRequest = 30;
                AiForms.Effects.Border.SetOn(Search, true);
                AiForms.Effects.Border.SetRadius(Search, 3);
            }

            SearchItems = mapSearchView.SearchItems;
            TextSearchView.ItemsSource = SearchItems;
            TextSearchView.ItemTapped += TextSearchView_Tapped;

            MapSearchView = mapSearchView;
            SegContent.Content = MapSearchView;
            // The results list and the hosted view share one tap handler, so subscribers see taps
            // from both, with sender telling which list raised it.
            MapSearchView.ItemTapped += TextSearchView_Tapped;
        }

        /// <summary>
        /// Clearing the selection first lets the same row be tapped again with no lingering
        /// highlight.
        /// </summary>
        private void TextSearchView_Tapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
            ListItemTapped?.Invoke(sender, e);
        }

        private void Close_ControlChild(object sender, EventArgs e)
        {
            Layout.Children.Remove(sender as View);
        }

        /// <summary>
        /// There is nothing to load, so it reports success at once.
        /// </summary>
        protected override async Task<bool> LoadingAsync()
        {
            return true;
        }

        private void Handle_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // Setting "" turns null text into empty text and hides the results when focus leaves
            // an empty box.
            if (string.IsNullOrEmpty(Search.Text))
            {
                Search.Text = "";
                TextSearchView.IsVisible = false;
            }
        }

        private void Handle_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // The results show only for text with a non-whitespace character, so "  " hides them.
            TextSearchView.IsVisible = !string.IsNullOrWhiteSpace(e.NewTextValue);

            if (!TextSearchView.IsVisible)
                return;

            // The filter is a case-sensitive ordinal substring match on SearchWord, re-run lazily
            // from the full list on each change, so "Ba" matches "Bar" but not "bar".
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
                TextSearchView.ItemsSource = SearchItems;
            else
                TextSearchView.ItemsSource = SearchItems.Where(x => x.SearchWord.Contains(e.NewTextValue));
        }
    }
}
