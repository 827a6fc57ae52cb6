/*
 * Installs DragListAdapter on an Android ListView for long-press reordering, and on detach puts
 * the wrapped adapter back. The same object serves as the list's adapter, drag listener and
 * long-click listener. Changes to the IsSortable attached property are copied to DragDropEnabled.
 */
using Android.Widget;
using AlreVia.Effect;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportEffect(typeof(AlreVia.Droid.Effect.ListViewSortableEffect), "ListViewSortableEffect")]
namespace AlreVia.Droid.Effect
{
    public class ListViewSortableEffect : PlatformEffect
    {
        private DragListAdapter _dragListAdapter;

        protected override void OnAttached()
        {
            var listView = Element as Xamarin.Forms.ListView;
            var droidListView = Control as Android.Widget.ListView;

            if (droidListView != null)
            {
                // The adapter is built before Adapter is replaced, because its constructor reads
                // the list's current HeaderViewListAdapter.
                _dragListAdapter = new DragListAdapter(droidListView, listView);
                droidListView.Adapter = _dragListAdapter;

                // The list itself must listen as well, since only its Ended event commits the
                // move.
                droidListView.SetOnDragListener(_dragListAdapter);
                droidListView.OnItemLongClickListener = _dragListAdapter;
            }
        }

        protected override void OnDetached()
        {
            var droidListView = Control as Android.Widget.ListView;

            if (droidListView != null)
                droidListView.Adapter = _dragListAdapter.WrappedAdapter;
        }

        protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == Sorting.IsSortableProperty.PropertyName)
            {
                var isSortable = Sorting.GetIsSortable(Element);
                _dragListAdapter.DragDropEnabled = isSortable;
            }
        }
    }
}
