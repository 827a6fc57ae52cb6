/*
 * Applies to every ViewCell in the app. It disables the cell and keeps its background transparent,
 * including when the selection changes, so list rows never show selection styling.
 */
using Android.Views;
using Android.Content;
using Xamarin.Forms;
using Android.App;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Internals;
using AlreVia.Droid.Renderers;
using System.ComponentModel;

[assembly: ExportRenderer(typeof(ViewCell), typeof(NonActionCellRenderer))]
namespace AlreVia.Droid.Renderers
{
    [Preserve(AllMembers = true)]
    public class NonActionCellRenderer : ViewCellRenderer
    {
        /// <summary>
        /// Holds the most recently created cell view. Property changes on any cell recolour this
        /// view.
        /// </summary>
        private Android.Views.View _cellCore;
        private Android.Graphics.Drawables.Drawable _unselectedBackground;
        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            _cellCore = base.GetCellCore(item, convertView, parent, context);

            _unselectedBackground = _cellCore.Background;

            _cellCore.SetBackgroundColor(Color.Transparent.ToAndroid());
            // A disabled cell is not treated as a tappable item by the list.
            item.IsEnabled = false;
            return _cellCore;
        }

        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnCellPropertyChanged(sender, e);
            // Selecting a cell can repaint its background, so transparency is applied again here.
            if (e.PropertyName == "IsSelected")
            {
                _cellCore.SetBackgroundColor(Color.Transparent.ToAndroid());
            }
        }
    }
}
