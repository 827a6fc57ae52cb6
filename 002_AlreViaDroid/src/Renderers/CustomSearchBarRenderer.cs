/*
 * Replaces the renderer for every search bar in the app on Android, keeping the search field
 * expanded and swapping the platform magnifier icon for the app's own search mipmap image.
 */
using Android.Content;
using Android.Widget;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.SearchBar), typeof(AlreVia.Droid.Renderers.CustomSearchBarRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class CustomSearchBarRenderer : SearchBarRenderer
    {
        public CustomSearchBarRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                SearchView searchView = Control;
                searchView.Iconified = true;
                // With iconified-by-default false the field stays expanded rather than collapsing
                // to an icon.
                searchView.SetIconifiedByDefault(false);
                // The platform magnifier view is located by its framework resource id name.
                var search_mag_icon = Context.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
                ImageView searchIcon = (searchView.FindViewById(search_mag_icon) as ImageView);
                searchIcon.SetImageResource(Resource.Mipmap.search);
            }
        }
    }
}
