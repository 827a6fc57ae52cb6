/*
 * Holds a heading with its articles and enumerates the articles, so a grouped list can treat each
 * group as its own list. [JsonObject] makes Json.NET handle the class as an object with Key and
 * Items, not as the array it would otherwise use for an IEnumerable.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AlreVia.Items
{
    /// <summary>
    /// 見出しと、その下の記事（画面では記事のリストとして並べる）
    /// </summary>
    [JsonObject]
    public class ItemContentGroup : IEnumerable<ItemContent>
    {
        /// <summary>
        /// 見出し
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 記事
        /// </summary>
        public List<ItemContent> Items { get; set; } = new List<ItemContent>();

        public IEnumerator<ItemContent> GetEnumerator()
        {
            // Items starts as an empty list; if JSON sets it to null, enumeration throws.
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
