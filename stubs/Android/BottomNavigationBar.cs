// Stands in for the BottomNavigationBar library: a tab bar view that keeps its tabs, the selected tab and badges,
// and tells its listener when a tab is selected or selected again.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using BottomNavigationBar.Listeners;

namespace BottomNavigationBar
{
    public class BottomBarTab
    {
        public BottomBarTab(Drawable icon, string title)
        {
            Icon = icon;
            Title = title;
        }

        internal Drawable Icon { get; }
        internal string Title { get; }
    }

    public class BottomBar : FrameLayout
    {
        private readonly LinearLayout itemContainer;
        private readonly List<BottomBarTab> tabs = new List<BottomBarTab>();
        private readonly Dictionary<int, BottomBarBadge> badges = new Dictionary<int, BottomBarBadge>();
        private IOnTabClickListener listener;

        public BottomBar(Context context) : base(context)
        {
            itemContainer = new LinearLayout(context);
            itemContainer.SetMinimumHeight((int)(56 * Android.StandIn.AndroidDevice.Density));
            AddView(itemContainer);
        }

        public event EventHandler RootToSelected;

        public ViewGroup ItemContainer => itemContainer;

        internal IReadOnlyList<BottomBarTab> Tabs => tabs;
        internal IReadOnlyDictionary<int, BottomBarBadge> Badges => badges;
        internal int CurrentTabPosition { get; private set; } = -1;
        internal Color ActiveTabColor { get; private set; }
        internal bool FixedMode { get; private set; }

        /// <summary>A badge on the tab, hidden until shown; the colour is "#RRGGBB".</summary>
        public BottomBarBadge MakeBadgeForTabAt(int tabPosition, string backgroundColor, string initialCount)
        {
            var badge = new BottomBarBadge(Context) { DrawItem = initialCount, BackgroundHex = backgroundColor };
            badges[tabPosition] = badge;
            itemContainer.AddView(badge);
            return badge;
        }

        /// <summary>Selects the tab; a change of tab is reported to the listener.</summary>
        public void SelectTabAtPosition(int position, bool animate)
        {
            if (position < 0 || position >= tabs.Count || position == CurrentTabPosition)
            {
                return;
            }
            var old = CurrentTabPosition;
            CurrentTabPosition = position;
            if (badges.TryGetValue(old, out var oldBadge) && oldBadge.AutoShowAfterUnSelection)
            {
                oldBadge.Show(animate);
            }
            if (badges.TryGetValue(position, out var newBadge) && newBadge.AutoHideWhenSelection)
            {
                newBadge.Hide(animate);
            }
            listener?.OnTabSelected(position);
        }

        /// <summary>A tap on the tab: a new tab is selected; the selected one is reselected and goes back to its root.</summary>
        internal void Tap(int position)
        {
            if (position == CurrentTabPosition)
            {
                listener?.OnTabReSelected(position);
                RootToSelected?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                SelectTabAtPosition(position, true);
            }
        }

        public void SetActiveTabColor(Color activeTabColor)
        {
            ActiveTabColor = activeTabColor;
        }

        public void SetItems(params BottomBarTab[] bottomBarItems)
        {
            tabs.Clear();
            tabs.AddRange(bottomBarItems);
            CurrentTabPosition = -1;
        }

        public void SetOnTabClickListener(IOnTabClickListener listener)
        {
            this.listener = listener;
        }

        public void UseFixedMode()
        {
            FixedMode = true;
        }
    }

    /// <summary>A count or mark shown on a tab.</summary>
    public class BottomBarBadge : TextView
    {
        internal BottomBarBadge(Context context) : base(context)
        {
            Visibility = ViewStates.Invisible;
        }

        internal string BackgroundHex { get; set; }
        public bool AutoHideWhenSelection { get; set; } = true;
        public bool AutoShowAfterUnSelection { get; set; }

        public string DrawItem
        {
            get => Text;
            set => Text = value;
        }

        public int TextSize { get; set; }

        /// <summary>
        /// The animate flag is ignored in this stub, in Show as well as here: visibility changes at
        /// once, where the library animates the badge in and out.
        /// </summary>
        public void Hide(bool animate)
        {
            Visibility = ViewStates.Invisible;
        }

        public void Show(bool animate)
        {
            Visibility = ViewStates.Visible;
        }
    }
}

namespace BottomNavigationBar.Listeners
{
    public interface IOnTabClickListener
    {
        void OnTabReSelected(int position);
        void OnTabSelected(int position);
    }
}
