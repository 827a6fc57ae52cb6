/*
 * Shows channel contents from ContantsMangaer in a list and saves their order when the page goes
 * away. The constructor records the starting id sequence, and OnDisappearing compares it with the
 * list's current sequence, calling UpdateOrder only if they differ.
 */
using Xamarin.Forms;
using AlreVia.Items;
using AlreVia.Effect;
using System.Linq;

namespace AlreVia.Pages
{
    public partial class ChannelOrderPage : BaseContentPage
	{
        /// <summary>
        /// Starting id sequence joined with dashes, so ids 3, 1 and 7 give "3-1-7".
        /// </summary>
        private string BeforeOrder = "";
		public ChannelOrderPage ()
		{
			InitializeComponent ();
            ObservableListCollection<ChannelContents> allItem = new ObservableListCollection<ChannelContents>();
            var datas = ContantsMangaer.GetContents(false,true,false);
            foreach(var item in datas){
                // Line breaks are removed from names before they are shown.
                allItem.Add(new ChannelContents(){
                    Id = item.Id,
                    Name = item.Name.Replace("\r","").Replace("\n",""),
                    IsBookMark = true
                });
            }
            BeforeOrder = string.Join("-", allItem.Select(x=>x.Id));

            ListView.ItemsSource = allItem;
		}

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            var records = ListView.ItemsSource as ObservableListCollection<ChannelContents>;
            var hashItem = string.Join("-", records.Select(x => x.Id));

            if(BeforeOrder != hashItem){
                ContantsMangaer.UpdateOrder(records);
            }
        }
    }
}
