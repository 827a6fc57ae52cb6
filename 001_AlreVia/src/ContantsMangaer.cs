/*
 * Builds the ordered list of page contents from a bundled contents.json, merged with two local
 * tables: one of saved sort orders and one of entries to hide. UpdateOrder and UpdateEnable each
 * clear and rewrite one table, then call App.OnChangeContents, and GetContents reads both tables
 * fresh on every call.
 */
using AlreVia.Effect;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace AlreVia
{
    public static class ContantsMangaer
    {
        /// <summary>
        /// isIncludeTop prepends the fixed top entry, and isDisable set to true keeps every file
        /// entry whatever the hide table holds.
        /// </summary>
        public static List<PageContentsItem> GetContents(bool isIncludeTop, bool isAll, bool isDisable)
        {
            List<ChannelContents> orderContents = null;
            using (DBOrderContents db = new DBOrderContents())
            {
                orderContents = db.GetItems().ToList();
            }

            int i = 1;
            List<ChannelContents> enableContents = null;
            using (DBEnableContents db = new DBEnableContents())
            {
                enableContents = db.GetItems().ToList();
            }

            List<PageContentsItem> pageContents = new List<PageContentsItem>();
            // If the file cannot be deserialized, no file entries are added, so at most the top
            // entry is returned.
            if (Functions.DeserializeObject<List<PageContentsItem>>(App.FileService.LoadData("json","contents.json"), out List<PageContentsItem> original))
            {
                foreach (PageContentsItem pageContent in original)
                {
                    // An entry with no saved order gets ranks 1, 2, 3 in file order, while a saved
                    // entry gets SortOrder + 1000 (SortOrder 2 gives 1002), so every reordered
                    // entry sorts after every unordered one.
                    var order = orderContents.Where(x => x.Id == pageContent.Id).FirstOrDefault();
                    if (order == null)
                    {
                        pageContent.Rank = i;
                        i++;
                    }
                    else
                    {
                        pageContent.Rank = order.SortOrder + 1000;
                    }

                    if (!isDisable)
                    {
                        // Entries with Required equal to 1 are kept even when listed in the hide
                        // table.
                        if(pageContent.Required == 1)
                        {
                            pageContents.Add(pageContent);
                        }
                        else
                        {
                            ChannelContents enable = enableContents.Where(x => x.Id == pageContent.Id).FirstOrDefault();
                            if (enable == null)
                            {
                                pageContents.Add(pageContent);
                            }
                        }
                    }
                    else
                    {
                        pageContents.Add(pageContent);
                    }
                }
            }

            if (isIncludeTop)
            {
                // Rank 0 puts this entry ahead of file entries, whose ranks start at 1, and its
                // MinValue to MaxValue window keeps it through the date filter.
                pageContents.Insert(0, new PageContentsItem {
                    Id = 0,
                    Name = "トップ",
                    Trigger = 1,
                    TypeName = "AlreVia.Pages.Home.TopView",
                    BackColor = "#EB2142",
                    FontColor = "#FFFFFF",
                    StartAt = DateTime.MinValue,
                    EndAt = DateTime.MaxValue,
                    Rank = 0,
                    Required = 1});
            }

            // Drops entries outside their StartAt to EndAt window, then sorts by Rank, keeping
            // insertion order for equal ranks.
            pageContents = pageContents.Where(x => x.StartAt <= DateTime.Now && x.EndAt >= DateTime.Now)
                .OrderBy(x => x.Rank).ToList();

            return pageContents;
        }

        public static void UpdateOrder(ObservableListCollection<ChannelContents> list)
        {
            int i = 1;
            using (DBOrderContents db = new DBOrderContents())
            {
                // Clearing first makes the list replace the old order, renumbered 1 to n by
                // position.
                db.Delete();
                foreach (ChannelContents contentsItem in list)
                {
                    contentsItem.SortOrder = i;
                    db.SaveItem(contentsItem, true);
                    i++;
                }
            }

            App.OnChangeContents();
        }

        public static void UpdateEnable(List<ChannelContents> list)
        {
            using (DBEnableContents db = new DBEnableContents())
            {
                db.Delete();
                foreach (ChannelContents contentsItem in list)
                {
                    // Only entries with IsBookMark false are stored, and GetContents hides exactly
                    // those.
                    if (contentsItem.IsBookMark == false)
                    {
                        db.SaveItem(contentsItem, true);
                    }
                }
            }

            App.OnChangeContents();
        }
    }
}
