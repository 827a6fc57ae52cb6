/*
 * Represents a keyed group for grouped list display. The base list is created empty, the key is
 * stored, and then the given items are added through UpdateRange, using the same equivalence and
 * update callback that were passed to the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlreVia.Effect
{
	public class ObservableListGroup<TKey, TItem> : ObservableListCollection<TItem>
	{
		public TKey Key { get; }

		public ObservableListGroup(TKey key, IEnumerable<TItem> items, IEqualityComparer<TItem> equivalence = null, Func<TItem, TItem, bool> updateCallback = null)
			:base(Enumerable.Empty<TItem>(), equivalence, updateCallback)
		{
			Key = key;
			UpdateRange(items);
		}
	}
}
