// Stands in for the list and table parts of Xamarin.Forms.Platform.Android: list and table renderers whose native
// list gets one row view a cell, made by the cell's renderer from the registrar, as rows are realized on a phone.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms.Internals;
using AContext = Android.Content.Context;
using AImageView = Android.Widget.ImageView;
using ALinearLayout = Android.Widget.LinearLayout;
using AListView = Android.Widget.ListView;
using ATextView = Android.Widget.TextView;
using AEditText = Android.Widget.EditText;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>An adapter whose rows are Forms cells; each row is the cell's view followed by a divider line.</summary>
    public abstract class CellAdapter : global::Android.Widget.BaseAdapter
    {
        private readonly AContext context;

        protected CellAdapter(AContext context)
        {
            this.context = context;
        }

        internal abstract Cell CellAt(int position);

        internal AContext AdapterContext => context;

        public override Java.Lang.Object GetItem(int position) => null;

        public override long GetItemId(int position) => position;

        public override bool IsEnabled(int position) => CellAt(position)?.IsEnabled ?? false;

        /// <summary>The row: the view the cell's renderer makes, then a divider.</summary>
        internal AView MakeRow(Cell cell, AView convertView, AViewGroup parent)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<CellRenderer>(cell)
                ?? (cell is ViewCell ? new ViewCellRenderer() : new CellRenderer());
            // The convertView argument is never used and a new row is built on every call, unlike
            // Xamarin.Forms, which passes the recycled row view to the cell renderer to reuse.
            var cellView = renderer.GetCell(cell, null, parent, context);
            var row = new ALinearLayout(context);
            cellView.RemoveFromParent();
            row.AddView(cellView);
            row.AddView(new AView(context));
            return row;
        }

        internal void Refresh() => NotifyDataSetChanged();
    }

    /// <summary>Makes the view of one cell and follows the cell's property changes.</summary>
    public class CellRenderer : IRegisterable
    {
        private Cell cell;
        private PropertyChangedEventHandler propertyChanged;

        internal AView GetCell(Cell item, AView convertView, AViewGroup parent, AContext context)
        {
            if (cell != null && propertyChanged != null)
            {
                cell.PropertyChanged -= propertyChanged;
            }
            cell = item;
            propertyChanged = OnCellPropertyChanged;
            item.PropertyChanged += propertyChanged;
            return GetCellCore(item, convertView, parent, context);
        }

        /// <summary>
        /// Text cells: an icon and a column of text and detail; entry cells: label and edit field; switch cells: the
        /// label; other cells: an empty row.
        /// </summary>
        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context)
        {
            var view = new ALinearLayout(context);
            switch (item)
            {
                case TextCell text:
                    var column = new ALinearLayout(context);
                    column.AddView(new ATextView(context) { Text = text.Text });
                    column.AddView(new ATextView(context) { Text = text.Detail });
                    view.AddView(new AImageView(context));
                    view.AddView(column);
                    break;
                // In this stub a switch cell's row holds only its label, with no switch control,
                // unlike Xamarin.Forms, whose switch cell row carries a switch.
                case SwitchCell switchCell:
                    view.AddView(new ATextView(context) { Text = switchCell.Text });
                    break;
                case EntryCell entry:
                    view.AddView(new ATextView(context) { Text = entry.Label });
                    view.AddView(new AEditText(context) { Text = entry.Text });
                    break;
            }
            return view;
        }

        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    /// <summary>A view cell's row holds the renderer of the cell's view.</summary>
    public class ViewCellRenderer : CellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context)
        {
            var container = new ALinearLayout(context);
            var view = ((ViewCell)item).View;
            if (view != null)
            {
                var renderer = Platform.GetRenderer(view);
                if (renderer == null)
                {
                    renderer = Platform.CreateRendererWithContext(view, context);
                    Platform.SetRenderer(view, renderer);
                }
                renderer.View.RemoveFromParent();
                container.AddView(renderer.View);
            }
            return container;
        }
    }

    /// <summary>The list's cells, group headers first in each group, realized through their renderers.</summary>
    internal sealed class ListViewAdapter : CellAdapter
    {
        private readonly ListView listView;

        public ListViewAdapter(AContext context, ListView listView) : base(context)
        {
            this.listView = listView;
        }

        private List<Cell> Cells()
        {
            var items = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            var cells = new List<Cell>();
            if (!listView.IsGroupingEnabled)
            {
                cells.AddRange(items);
                return cells;
            }
            for (var g = 0; g < items.Count; g++)
            {
                var group = items.GetGroup(g);
                cells.Add(group.HeaderContent);
                cells.AddRange(group);
            }
            return cells;
        }

        internal override Cell CellAt(int position)
        {
            var cells = Cells();
            return position >= 0 && position < cells.Count ? cells[position] : null;
        }

        public override int Count => Cells().Count;

        public override AView GetView(int position, AView convertView, AViewGroup parent)
        {
            var cell = CellAt(position);
            var row = MakeRow(cell, convertView, parent);
            listView.SendCellAppearing(cell);
            return row;
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, AListView>
    {
        private ListViewAdapter adapter;
        private INotifyCollectionChanged items;

        public ListViewRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (items != null)
            {
                items.CollectionChanged -= OnItemsChanged;
                items = null;
            }
            if (e.NewElement == null)
            {
                return;
            }
            if (Control == null)
            {
                SetNativeControl(new AListView(Context));
            }
            adapter = new ListViewAdapter(Context, e.NewElement);
            items = ((ITemplatedItemsView<Cell>)e.NewElement).TemplatedItems;
            items.CollectionChanged += OnItemsChanged;
            Control.Adapter = new global::Android.Widget.HeaderViewListAdapter(adapter);
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => adapter?.Refresh();

        protected override void Dispose(bool disposing)
        {
            if (disposing && items != null)
            {
                items.CollectionChanged -= OnItemsChanged;
                items = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>The table's rows: a header row (a text cell with the section's title) before each section's cells.</summary>
    public class TableViewModelRenderer : CellAdapter
    {
        private readonly TableView view;

        public TableViewModelRenderer(AContext context, AListView listView, TableView view) : base(context)
        {
            this.view = view;
            ListView = listView;
        }

        internal AListView ListView { get; }

        private List<(Cell Cell, bool Header)> Rows()
        {
            var rows = new List<(Cell, bool)>();
            if (view.Root == null)
            {
                return rows;
            }
            foreach (var section in view.Root)
            {
                rows.Add((new TextCell { Text = section.Title, TextColor = section.TextColor }, true));
                rows.AddRange(section.Select(c => (c, false)));
            }
            return rows;
        }

        internal override Cell CellAt(int position) => GetCellForPosition(position);

        public override int Count => Rows().Count;

        public override bool IsEnabled(int position)
        {
            var rows = Rows();
            return position >= 0 && position < rows.Count && !rows[position].Header && rows[position].Cell.IsEnabled;
        }

        protected Cell GetCellForPosition(int position)
        {
            var rows = Rows();
            return position >= 0 && position < rows.Count ? rows[position].Cell : null;
        }

        public override AView GetView(int position, AView convertView, AViewGroup parent) =>
            MakeRow(GetCellForPosition(position), convertView, parent);
    }

    public class TableViewRenderer : ViewRenderer<TableView, AListView>
    {
        private TableViewModelRenderer adapter;

        public TableViewRenderer(AContext context) : base(context)
        {
        }

        protected virtual TableViewModelRenderer GetModelRenderer(AListView listView, TableView view) =>
            new TableViewModelRenderer(Context, listView, view);

        protected override void OnElementChanged(ElementChangedEventArgs<TableView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
            {
                return;
            }
            if (Control == null)
            {
                SetNativeControl(new AListView(Context));
            }
            adapter = GetModelRenderer(Control, e.NewElement);
            Control.Adapter = adapter;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "Root")
            {
                adapter?.Refresh();
            }
        }
    }
}
