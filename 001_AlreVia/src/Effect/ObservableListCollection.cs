/*
 * An ObservableCollection that raises OrderChanged after an item is moved with ChangeOrdinal. It
 * also merges incoming items by an equality rule: unmatched items are appended, and each matched
 * one is passed to an update callback together with the entry already in the list. The comparer
 * and the callback are both fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace AlreVia.Effect
{
    /// <summary>
    /// 並び替えのできるリスト（ドラッグで並び替えた順を反映する）
    /// </summary>
    public class ObservableListCollection<T> : ObservableCollection<T>, IOrderable
    {
        public event EventHandler OrderChanged;

        /// <summary>
        /// 同じ項目かどうかの判定
        /// </summary>
        private readonly IEqualityComparer<T> Equivalence;

        /// <summary>
        /// 既にある項目を新しい内容で更新する処理（既存, 新規）
        /// </summary>
        private readonly Func<T, T, bool> UpdateCallback;

        public ObservableListCollection()
            : this(Enumerable.Empty<T>())
        {
        }

        public ObservableListCollection(IEnumerable<T> items, IEqualityComparer<T> equivalence = null, Func<T, T, bool> updateCallback = null)
            : base(items)
        {
            // Without a comparer the type's default equality is used, so for a class that does not
            // override Equals only the same instance counts as a match.
            Equivalence = equivalence ?? EqualityComparer<T>.Default;
            UpdateCallback = updateCallback;
        }

        /// <summary>
        /// 項目の位置を移す
        /// </summary>
        public void ChangeOrdinal(int oldIndex, int newIndex)
        {
            Move(oldIndex, newIndex);
            // Raised after Move, so handlers already see the new order.
            OrderChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 既にある項目は更新し、ない項目は追加する
        /// </summary>
        public void UpdateRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                // Each incoming item is searched in a fresh copy of the list, so an item added
                // earlier in the same call can be matched. A duplicate inside items is therefore
                // added once and then sent to the callback.
                int index = this.ToList().FindIndex(x => Equivalence.Equals(x, item));
                if (index < 0)
                {
                    Add(item);
                }
                else
                {
                    // With no callback a matched item is left as it is. The callback's bool result
                    // is ignored.
                    UpdateCallback?.Invoke(this[index], item);
                }
            }
        }
    }
}
