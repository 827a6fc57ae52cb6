/*
 * A list view over map search items that re-filters on text changes. Empty or whitespace text
 * lists every item by OrderId; other text keeps items whose Text contains it, sorted by Distance.
 * The three-argument constructor runs the filter with empty text, so the list starts filled, while
 * the other constructors leave ItemsSource unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlreVia.Items;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MapSearchView : ListView
	{
		public string Title { get; set; }
		public List<MapSearchItems> SearchItems { get; private set; }

		public MapSearchView()
		{
			InitializeComponent();

			base.IsGroupingEnabled = false;
		}

		public MapSearchView(List<MapSearchItems> searchItems)
		{
			InitializeComponent();

			base.IsGroupingEnabled = false;

			SearchItems = searchItems;
		}

		public MapSearchView(string title, List<MapSearchItems> searchItems, bool isGroupingEnabled)
		{
			InitializeComponent();

			Title = title;

			SearchItems = searchItems;

			base.IsGroupingEnabled = isGroupingEnabled;

			Handle_TextChanged(null, new TextChangedEventArgs("", ""));
		}

		void Handle_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
		{
			// The match is case-sensitive, so a query "ab" skips "AB"; SearchItems must be
			// non-null or OrderBy throws.
			if (string.IsNullOrWhiteSpace(e.NewTextValue))
				base.ItemsSource = SearchItems.OrderBy(p => p.OrderId).ToList();
			else
				base.ItemsSource = SearchItems.OrderBy(p => p.Distance).Where(p => p.Text.Contains(e.NewTextValue)).ToList();
		}
	}
}
