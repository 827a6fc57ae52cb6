/*
 * Adds long-press drag reordering to an Android ListView. It wraps the adapter held inside a
 * HeaderViewListAdapter and forwards every adapter member to it. A long click hides the row and
 * starts a drag that carries a DragItem. Rows and the ListView both report to OnDrag, which tells
 * them apart by type. Entered events on rows move the target index, and the ListView's Ended event
 * restores the rows and hands the original and final indexes to an IOrderable items source.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AlreVia.Effect;
using IOrderable = AlreVia.Effect.IOrderable;

namespace AlreVia.Droid.Effect
{
    /// <summary>
    /// Derives from Java.Lang.Object so it can travel as the drag's local state. Both indexes start
    /// at the pressed row's header-free position. Index changes as rows are entered and
    /// OriginalIndex stays fixed, so together they describe the move at drop time.
    /// </summary>
    public class DragItem : Java.Lang.Object
    {
        public DragItem(int index, View view, object dataItem)
        {
            OriginalIndex = Index = index;
            View = view;
            Item = dataItem;
        }

        public int Index { get; set; }
        public int OriginalIndex { get; }
        public object Item { get; }
        public View View { get; }
    }

    public class DragListAdapter
        : BaseAdapter, IWrapperListAdapter, Android.Views.View.IOnDragListener, AdapterView.IOnItemLongClickListener
    {
        private IListAdapter _listAdapter;
        private ListView _listView;
        private readonly Xamarin.Forms.ListView _element;
        private DataSetObserver _observer;

        /// <summary>
        /// Rows entered during the current drag. On Ended each gets TranslationY reset to 0 and the
        /// list is cleared. A row entered twice is listed twice, which only repeats the reset.
        /// </summary>
        private readonly IList<global::Android.Views.View> _translatedItems = new List<global::Android.Views.View>();

        /// <summary>
        /// Must run while the ListView still holds its own HeaderViewListAdapter, before this
        /// adapter replaces it. With any other adapter type, WrappedAdapter is null.
        /// </summary>
        public DragListAdapter(ListView listView, Xamarin.Forms.ListView element)
        {
            _listView = listView;
            _listAdapter = _listView.Adapter is HeaderViewListAdapter
                ? ((HeaderViewListAdapter)_listView.Adapter).WrappedAdapter
                : null;
            _element = element;
        }

        public bool DragDropEnabled { get; set; }

        public IListAdapter WrappedAdapter => _listAdapter;

        public override int Count => WrappedAdapter.Count;
        public override bool HasStableIds => WrappedAdapter.HasStableIds;
        public override bool IsEmpty => WrappedAdapter.IsEmpty;

        public override int ViewTypeCount => WrappedAdapter.ViewTypeCount;

        public override bool AreAllItemsEnabled()
        {
            return WrappedAdapter.AreAllItemsEnabled();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return WrappedAdapter.GetItem(position);
        }

        public override long GetItemId(int position)
        {
            return WrappedAdapter.GetItemId(position);
        }

        public override int GetItemViewType(int position)
        {
            return WrappedAdapter.GetItemViewType(position);
        }

        /// <summary>
        /// Every row view handed out, new or recycled, gets this adapter as its drag listener.
        /// </summary>
        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView,
            ViewGroup parent)
        {
            var v = WrappedAdapter.GetView(position, convertView, parent);
            v.SetOnDragListener(this);
            return v;
        }

        public override bool IsEnabled(int position)
        {
            return WrappedAdapter.IsEnabled(position);
        }

        /// <summary>
        /// Registering on the wrapped adapter as well lets its change notifications reach the
        /// ListView directly.
        /// </summary>
        public override void RegisterDataSetObserver(DataSetObserver observer)
        {
            _observer = observer;
            base.RegisterDataSetObserver(observer);
            WrappedAdapter.RegisterDataSetObserver(observer);
        }

        public override void UnregisterDataSetObserver(DataSetObserver observer)
        {
            base.UnregisterDataSetObserver(observer);
            WrappedAdapter.UnregisterDataSetObserver(observer);
        }

        public bool OnDrag(global::Android.Views.View v, DragEvent e)
        {
            switch (e.Action)
            {
                case DragAction.Entered:
                    {
                        var droppedOnContainer = v is ListView;

                        if (!droppedOnContainer)
                        {
                            var l = (DragItem)e.LocalState;
                            var i = InsertOntoView(v, l);
                            l.Index = i;
                            _translatedItems.Add(v);

                            // Redraw the children, with the offsets set previously
                            _listView.Invalidate();
                        }
                    }
                    break;

                case DragAction.Exited:
                    {
                        var droppedOnContainer = v is ListView;

                        if (!droppedOnContainer)
                        {
                            var i = GetListPositionForView(v);
                            _listAdapter.GetItem(i);
                        }
                    }
                    break;

                case DragAction.Ended:
                    // Ended reaches each view that accepted the drag, rows included. Rows return
                    // false, and only the ListView restores state and commits.
                    var dropped = v is ListView;

                    if (!dropped)
                        return false;

                    var item = (DragItem)e.LocalState;
                    item.View.Visibility = ViewStates.Visible;

                    foreach (var translatedItem in _translatedItems)
                        translatedItem.TranslationY = 0;

                    _translatedItems.Clear();

                    var orderable = _element.ItemsSource as IOrderable;

                    // Nothing is reordered unless the items source implements IOrderable. Example:
                    // dragging header-free row 1 and last entering row 3 calls ChangeOrdinal(1,
                    // 3).
                    orderable?.ChangeOrdinal(item.OriginalIndex, item.Index);

                    break;
            }

            return true;
        }

        public bool OnItemLongClick(AdapterView parent, global::Android.Views.View view, int position, long id)
        {
            // The row id, not the position, indexes the items source, while DragItem gets the
            // position with headers subtracted.
            var item = ((IList)_element.ItemsSource)[(int)id];
            var dragItem = new DragItem(NormalizeListPosition(position), view, item);

            var dragData = ClipData.NewPlainText(string.Empty, string.Empty);
            var shadowBuilder = new View.DragShadowBuilder(view);

            // The row is hidden so only the shadow shows; the ListView's Ended handler makes it
            // visible again.
            view.Visibility = ViewStates.Invisible;

            // API 24 and later use StartDragAndDrop; older versions use StartDrag with the same
            // arguments.
            if ((int)Build.VERSION.SdkInt >= 24)
            {
                view.StartDragAndDrop(dragData, shadowBuilder, dragItem, 0);
            }
            else
            {
                view.StartDrag(dragData, shadowBuilder, dragItem, 0);
            }

            return true;
        }

        /// <summary>
        /// Example: the row at list position 4 with one header gives 3. TranslationY above 0 yields
        /// 4, below 0 yields 2, and 0 keeps 3.
        /// </summary>
        private int InsertOntoView(global::Android.Views.View view, DragItem item)
        {
            var i = GetListPositionForView(view);

            switch (view.TranslationY)
            {
                case > 0:
                    i++;
                    break;

                case < 0:
                    i--;
                    break;
            }

            return i;
        }

        private int GetListPositionForView(global::Android.Views.View view)
        {
            return NormalizeListPosition(_listView.GetPositionForView(view));
        }

        /// <summary>
        /// ListView positions count header views; with one header, position 2 maps to item index 1.
        /// </summary>
        private int NormalizeListPosition(int position)
        {
            return position - _listView.HeaderViewsCount;
        }
    }
}
