/*
 * Builds a list of channel toggles from the content list and the stored entries, and when the page
 * disappears it passes the list to ContantsMangaer.UpdateEnable only if the set of bookmarked
 * channels has changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
	public partial class ChannelEnablePage : BaseContentPage
	{
        /// <summary>
        /// Hyphen-joined Ids of the bookmarked items, taken at construction and compared again in
        /// OnDisappearing.
        /// </summary>
        private string BeforeOrder = "";
        public ChannelEnablePage ()
		{
			InitializeComponent();
            var items = new List<ChannelContents>();
            List<ChannelContents> enables = null;
            using (var dbItems = new DBEnableContents())
            {
                enables = dbItems.GetItems().ToList();
            }

            foreach (var content in ContantsMangaer.GetContents(false, true, true))
            {
                var boolmark = true;
                if(content.Required != 1)
                {
                    // Content with Required 1 is always bookmarked; any other content is
                    // bookmarked only when its Id is absent from the stored entries.
                    boolmark = enables.Where(x => x.Id == content.Id).FirstOrDefault() == null ;
                }
                items.Add(new ChannelContents
                {
                    Id = content.Id,
                    Name = content.Name.Replace("\r", "").Replace("\n", ""),
                    IsBookMark = boolmark,
                    IsEnabled = content.Required == 9
                });
            }
            // With bookmarked Ids 3 and 7 in list order, this gives "3-7".
            BeforeOrder = string.Join("-",items.Where(x=>x.IsBookMark).Select(x=>x.Id));
            ListView.ItemsSource = items;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            var items = ListView.ItemsSource as List<ChannelContents>;
            var resultOrder = string.Join("-", items.Where(x => x.IsBookMark).Select(x => x.Id));
            // Turning an item off and back on gives the same string, so no update is made.
            if (BeforeOrder != resultOrder)
                ContantsMangaer.UpdateEnable(ListView.ItemsSource as List<ChannelContents>);
        }
    }
}
