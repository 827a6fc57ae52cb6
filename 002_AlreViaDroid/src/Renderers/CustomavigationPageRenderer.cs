/*
 * Replaces the renderer for every NavigationPage so that each push, pop and pop-to-root runs
 * without a transition. Each override ignores the caller's animated flag and forwards false to the
 * stock NavigationPageRenderer.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views.Animations;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using Orientation = Android.Widget.Orientation;
using Trace = System.Diagnostics.Trace;
using AViewGroup = Android.Views.ViewGroup;
using AlreVia.Droid.Renderers;

[assembly: ExportRenderer(typeof(NavigationPage), typeof(CustomavigationPageRenderer))]
namespace AlreVia.Droid.Renderers
{
    [Preserve(AllMembers = true)]
    public class CustomavigationPageRenderer : NavigationPageRenderer
    {
        public CustomavigationPageRenderer(Context context) : base(context)
        {
        }

        protected override Task<bool> OnPushAsync(Page view, bool animated)
        {
            // The animated argument is dropped, so even PushAsync(page, true) appears instantly.
            return base.OnPushAsync(view, false);
        }
        protected override Task<bool> OnPopViewAsync(Page page, bool animated)
        {
            // Same rule for a single pop: the base runs with animated set to false.
            return base.OnPopViewAsync(page, false);
        }

        protected override Task<bool> OnPopToRootAsync(Page page, bool animated)
        {
            // Same rule for popping back to the root page.
            return base.OnPopToRootAsync(page, false);
        }
    }
}
