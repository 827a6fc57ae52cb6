// Stands in for what the device's screen shows of the platform's own views, for the phone program that
// prints it: the Forms application and page an activity shows, and a tab bar (BottomNavigationBar) with
// its tabs, badges and a finger's tap on a tab.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using BottomNavigationBar;
using Xamarin.Forms.Platform.Android;

namespace Android.StandIn
{
    public static partial class AndroidDevice
    {
        /// <summary>The Forms application the activity shows (its LoadApplication), or null.</summary>
        public static Xamarin.Forms.Application FormsApplicationOf(Activity activity) => (activity as FormsAppCompatActivity)?.FormsApplication;

        /// <summary>The page in front in the activity: its top modal page, else its main page; null before LoadApplication.</summary>
        public static Xamarin.Forms.Page FormsPageOf(Activity activity) => (activity as FormsAppCompatActivity)?.FormsPlatform?.CurrentPage;

        /// <summary>The tab bar among the views of the element's renderer, or null.</summary>
        public static TabBar TabBarOf(Xamarin.Forms.VisualElement element)
        {
            var bar = FindBar(Platform.GetRenderer(element)?.View);
            return bar == null ? null : new TabBar(bar);
        }

        private static BottomBar FindBar(View view)
        {
            if (view is BottomBar bar)
            {
                return bar;
            }
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    var found = FindBar(group.GetChildAt(i));
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>A tab bar on screen.</summary>
    public sealed class TabBar
    {
        private readonly BottomBar bar;

        internal TabBar(BottomBar bar)
        {
            this.bar = bar;
        }

        public IReadOnlyList<string> Titles => bar.Tabs.Select(t => t.Title).ToList();

        /// <summary>The selected tab's position, or -1.</summary>
        public int Selected => bar.CurrentTabPosition;

        /// <summary>The text of the badge shown on the tab, or null when none shows.</summary>
        public string Badge(int position) =>
            bar.Badges.TryGetValue(position, out var badge) && badge.Visibility == ViewStates.Visible ? badge.DrawItem : null;

        /// <summary>A finger on the tab.</summary>
        public void Tap(int position) => bar.Tap(position);
    }
}
