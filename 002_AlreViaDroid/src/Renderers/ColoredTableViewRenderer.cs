/*
 * Changes how the shared colored table view looks on Android: the native list gets no dividers,
 * and a custom model renderer restyles each row as it is built. Text cells are styled as group
 * headers with a light grey row, a label in the table's header color with black 30-pixel text, and
 * a colored line below; switch cells get a white background. Rows of any other cell type keep the
 * framework look.
 */
using System;
using Android.Content;
using Android.Widget;
using AlreVia.Views;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Views;
using Android.Graphics;
using Android.Util;
using Android.Graphics.Drawables;
using Xamarin.Forms.Internals;
using Color = Xamarin.Forms.Color;
using ListView = Android.Widget.ListView;
using View = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.ColoredTableView), typeof(AlreVia.Droid.Renderers.ColoredTableViewRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class ColoredTableViewRenderer : TableViewRenderer
    {
        public ColoredTableViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TableView> e)
        {
            base.OnElementChanged(e);

            // Control is the native list view; without it there is nothing to style.
            if (Control == null) return;

            ListView lv = Control;
            ColoredTableView tv = (ColoredTableView)Element;
            // A zero divider height removes the lines between rows.
            lv.DividerHeight = 0;
        }

        /// <summary>
        /// Swapping in this model renderer is what routes every row through the GetView override
        /// below.
        /// </summary>
        protected override Xamarin.Forms.Platform.Android.TableViewModelRenderer GetModelRenderer(ListView listView, TableView view)
        {
            return new CustomHeaderTableViewModelRenderer(Context, listView, view);
        }

        private class CustomHeaderTableViewModelRenderer : Xamarin.Forms.Platform.Android.TableViewModelRenderer
        {
            private readonly ColoredTableView _coloredTableView;

            public CustomHeaderTableViewModelRenderer(Context context, ListView listView, TableView view)
                : base(context, listView, view)
            {
                // Stays null when the table is not a ColoredTableView; the header styling then
                // throws inside the try and is skipped, after the grey background has already been
                // set.
                _coloredTableView = view as ColoredTableView;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {

                var view = base.GetView(position, convertView, parent);

                var cellForPosition = GetCellForPosition(position);
                // Matches the exact type, so subclasses of TextCell or SwitchCell are not
                // restyled.
                if (cellForPosition.GetType() == typeof(TextCell))
                {
                    try
                    {
                        view.SetBackgroundColor(Color.FromHex("#F5F5F5").ToAndroid());

                        // The casts assume the framework's row layout: inner cell at root child 0
                        // with the label column at its child 1, and a line view at root child 1.
                        // Any other layout throws, and the catch leaves the row partly styled.
                        LinearLayout viewCellRootContainer = view as LinearLayout;
                        LinearLayout cell = (LinearLayout)viewCellRootContainer.GetChildAt(0);
                        LinearLayout left = (LinearLayout)cell.GetChildAt(1);
                        TextView lblCell = (TextView)left.GetChildAt(0);
                        View viewLine = viewCellRootContainer.GetChildAt(1);

                        lblCell.SetBackgroundColor(_coloredTableView.GroupHeaderColor.ToAndroid());
                        lblCell.SetTextColor(Xamarin.Forms.Color.Black.ToAndroid());
                        // Pixel units, so the text size does not scale with screen density.
                        lblCell.SetTextSize(Android.Util.ComplexUnitType.Px, 30f);

                        viewLine.SetBackgroundColor(_coloredTableView.GroupHeaderTextColor.ToAndroid());
                    }
                    catch (Exception)
                    {

                    }
                }
                else if (cellForPosition.GetType() == typeof(SwitchCell))
                {
                    view.SetBackgroundColor(Color.White.ToAndroid());
                }

                return view;
            }
        }
    }
}
