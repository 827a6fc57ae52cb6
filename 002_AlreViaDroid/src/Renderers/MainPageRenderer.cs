/*
 * Hosts the children of MainPage above a BottomBar tab strip and shows one child page at a time.
 * Attaching an element builds a bar with one tab per child, selects the configured start page and
 * loads it. After that, each tab selection hides the previous child's native view and shows the
 * chosen one, creating its renderer on first visit. OnLayout puts the bar at the bottom and lays
 * out the current page in the remaining space, converting pixels to density-independent units. The
 * shared MainPage element drives the renderer back through SelectedTabDroid and the ShowBadge and
 * ClearBadge delegates it is given.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BottomNavigationBar;
using AlreVia.Pages;
using BottomNavigationBar.Listeners;
[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Pages.MainPage), typeof(AlreVia.Droid.Renderers.MainPageRenderer))]
namespace AlreVia.Droid.Renderers
{
    /// <summary>
    /// Element is cast to TabbedPage for BarBackgroundColor, so MainPage must be castable to
    /// TabbedPage for layout and bar creation to work.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class MainPageRenderer : VisualElementRenderer<AlreVia.Pages.MainPage>, IOnTabClickListener
    {
        /// <summary>
        /// Created in PopulateChildren and disposed in ClearElement.
        /// </summary>
        BottomBar TabBottomBar;
        /// <summary>
        /// The child whose native view is currently visible. Null until the first page is loaded.
        /// </summary>
        Page CurrentPage;
        /// <summary>
        /// Stays false until the first bar is built. This means the first page load sends no
        /// Appearing or Disappearing.
        /// </summary>
        bool IsInstance;
        /// <summary>
        /// One badge is shared by all tabs. The first ShowBadge creates it at its index, and later
        /// calls only change its text.
        /// </summary>
        BottomBarBadge Badge;
        AlreVia.Pages.MainPage CurrentMainPage => Element;
        /// <summary>
        /// -1 matches no tab, so the first ShowPage call always loads a page.
        /// </summary>
        int _lastSelectedTabIndex = -1;

        public MainPageRenderer(Context context) : base(context)
        {
            // Turns off the base renderer's automatic packaging of child views. The bar and the
            // page renderers are added with AddView here instead.
            AutoPackage = false;
        }

        /// <summary>
        /// Called by the bar through IOnTabClickListener when the user picks another tab.
        /// </summary>
        public void OnTabSelected(int position)
        {
            LoadPageContent(position);
        }
        /// <summary>
        /// A tap on the already selected tab is forwarded to the page's OnTapped with the same
        /// position.
        /// </summary>
        public void OnTabReSelected(int position)
        {
            CurrentMainPage.OnTapped(position);
        }
        /// <summary>
        /// The old element is cleared before the new one is built, so a replaced element's bar and
        /// page view are removed first.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<AlreVia.Pages.MainPage> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                ClearElement(e.OldElement);
            }
            if (e.NewElement != null)
            {
                InitializeElement(e.NewElement);
                e.NewElement.SelectedTabDroid += NewElement_SelectedTabDroid;
                // Assigning the delegates lets shared code on the element show or clear the badge
                // without knowing about this renderer.
                e.NewElement.ShowBadge = ShowBadge;
                e.NewElement.ClearBadge = ClearBadge;
            }
        }

        /// <summary>
        /// A null or empty badge text hides the badge instead of showing it. All badge changes are
        /// posted to the main thread.
        /// </summary>
        void ShowBadge(int index, string badge)
        {
            if (!string.IsNullOrEmpty(badge))
            {
                Device.BeginInvokeOnMainThread(new Action(() =>
                {
                    if (Badge == null)
                    {
                        Badge = TabBottomBar.MakeBadgeForTabAt(index, "#FF0000", badge);
                    }
                    else
                    {
                        Badge.DrawItem = badge;
                    }
                    Badge.AutoShowAfterUnSelection = true;
                    Badge.AutoHideWhenSelection = false;
                    Badge.TextSize = 10;
                    Badge.Show(true);
                }));
            }
            else
            {
                ClearBadge(index);
            }
        }

        /// <summary>
        /// Hides the badge but keeps the object, so the next ShowBadge reuses it. Turning off
        /// AutoShowAfterUnSelection stops it from reappearing on a tab change.
        /// </summary>
        void ClearBadge(int index)
        {
            if (Badge != null)
            {
                Device.BeginInvokeOnMainThread(new Action(() =>
                {
                    Badge.AutoShowAfterUnSelection = false;
                    Badge.Hide(true);
                }));
            }
        }

        /// <summary>
        /// RootTo is unhooked first, so the bar no longer calls into this renderer while the
        /// element is cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (TabBottomBar != null)
            {
                TabBottomBar.RootToSelected -= RootTo;
            }
            if (disposing)
            {
                ClearElement(Element);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Any position other than 99 selects that tab without animation. A value of 99 leaves the
        /// selection unchanged.
        /// </summary>
        private void NewElement_SelectedTabDroid(int obj)
        {
            if (obj != 99)
            {
                TabBottomBar.SelectTabAtPosition(obj, false);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }

        /// <summary>
        /// Nothing is laid out until an element is attached.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (Element == null)
            {
                return;
            }
            var width = r - l;
            var height = b - t;

            // Adjust sizes of inner views otherwise they will be outside the visible area
            TabBottomBar.Measure(
                Android.Views.View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly),
                Android.Views.View.MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.AtMost));

            // The first measure finds the item container's natural height within the available
            // height. The second fixes the bar at exactly that height.
            TabBottomBar.Measure(
                Android.Views.View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly),
                Android.Views.View.MeasureSpec.MakeMeasureSpec(TabBottomBar.ItemContainer.MeasuredHeight, MeasureSpecMode.Exactly));
            var tabBarHeight = TabBottomBar.ItemContainer.MeasuredHeight;

            // The bar sits on the bottom edge. With b = 1920 and a bar height of 168 it spans 1752
            // to 1920.
            TabBottomBar.Layout(0, b - tabBarHeight, width, b);

            ((Android.Views.View)TabBottomBar).SetBackgroundColor(((TabbedPage)Element).BarBackgroundColor.ToAndroid());

            // you want to layout your selected tab from _pages[currentTabIndex] based on the width and height available to this renderer
            var metrics = Android.Content.Res.Resources.System?.DisplayMetrics;
            float scalingFactor = metrics.Density;
            var w = width / scalingFactor;
            // Forms layout uses density-independent units. With width 1080, height 1920, bar
            // height 168 and density 3, the page gets 360 by 584.
            var h = (height - tabBarHeight) / scalingFactor;
            // Removing before adding keeps exactly one RootToSelected handler however many layout
            // passes run.
            TabBottomBar.RootToSelected -= RootTo;
            TabBottomBar.RootToSelected += RootTo;
            if (CurrentPage != null)
            {
                // The current page is laid out from the top-left corner, filling the space above
                // the bar.
                var pager = Xamarin.Forms.Platform.Android.Platform.GetRenderer(CurrentPage);
                pager.Element.Measure(w, h);
                pager.Element.Layout(new Rectangle(0, 0, w, h));
                pager.UpdateLayout();
            }
        }

        /// <summary>
        /// Raised by the bar. If the current tab's navigation stack holds more than one page, it
        /// pops back to that tab's root page.
        /// </summary>
        void RootTo(object sender, EventArgs e)
        {
            if (Element?.CurrentPage != null)
            {
                if (Element.CurrentPage.Navigation.NavigationStack.Count() > 1)
                {
                    Element.CurrentPage.Navigation.PopToRootAsync();
                }
            }
        }

        private void InitializeElement(AlreVia.Pages.MainPage element)
        {
            PopulateChildren(element);
        }

        /// <summary>
        /// Any earlier bar is detached before a new one is built. Building the bar also loads the
        /// start page.
        /// </summary>
        private void PopulateChildren(AlreVia.Pages.MainPage element)
        {
            if (TabBottomBar != null)
            {
                TabBottomBar.RemoveFromParent();
            }
            TabBottomBar = CreateBottomBar(element.Children);
            AddView(TabBottomBar);
            TabBottomBar.SetActiveTabColor(Constants.BarTextColor.ToAndroid());
        }

        /// <summary>
        /// Does nothing unless a page is loaded. The bar is also removed and disposed only inside
        /// that branch.
        /// </summary>
        private void ClearElement(AlreVia.Pages.MainPage element)
        {
            if (CurrentPage != null)
            {
                var oldRenderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(CurrentPage);
                if (oldRenderer != null)
                {
                    oldRenderer.View?.RemoveFromParent();
                    oldRenderer = null;
                    CurrentPage = null;
                }
                if (TabBottomBar != null)
                {
                    TabBottomBar.RemoveFromParent();
                    TabBottomBar.Dispose();
                    TabBottomBar = null;
                }
            }
        }

        /// <summary>
        /// The start tab is selected without animation and its content is loaded directly.
        /// IsInstance is set only after this first load.
        /// </summary>
        private BottomBar CreateBottomBar(System.Collections.Generic.IEnumerable<Page> pageIntents)
        {
            var newbar = new BottomBar(Context);
            newbar.SetOnTabClickListener(this);
            newbar.UseFixedMode();
            PopulateBottomBarItems(newbar, pageIntents);
            ((Android.Views.View)((BottomBar)newbar).ItemContainer).SetBackgroundColor(((TabbedPage)Element).BarBackgroundColor.ToAndroid());
            newbar.SelectTabAtPosition(Config.UserSettings.START_UP_PAGE, false);
            LoadPageContent(Config.UserSettings.START_UP_PAGE);
            IsInstance = true;
            return newbar;
        }

        private void PopulateBottomBarItems(BottomBar bar,
            System.Collections.Generic.IEnumerable<Page> pages)
        {
            // Builds one tab per child, in order, so tab positions match Children indices. Each
            // Icon is cast to a string and resolved as a drawable.
            var tabs = pages.Select(x => new BottomBarTab(
                    ResourceManager.GetDrawable(Context, (string)x.Icon), x.Title));

            bar.SetItems(tabs.ToArray());
        }
        private void LoadPageContent(int position)
        {
            ShowPage(position);
        }

        /// <summary>
        /// Selecting the index that is already shown reloads nothing. For example, tapping tab 2
        /// twice loads it only once.
        /// </summary>
        private void ShowPage(int position)
        {
            if (position != _lastSelectedTabIndex)
            {
                this.Element.CurrentPage = Element.Children[position];

                if (Element.CurrentPage != null)
                {
                    LoadPageContent(Element.CurrentPage);
                }
            }

            _lastSelectedTabIndex = position;
        }

        /// <summary>
        /// The old page is hidden before CurrentPage is swapped. The new page is then shown and
        /// written back to the element.
        /// </summary>
        private void LoadPageContent(Page page)
        {
            UnloadCurrentPage();
            CurrentPage = page;
            LoadCurrentPage();
            Element.CurrentPage = CurrentPage;
        }

        /// <summary>
        /// A renderer is created and added only on a page's first visit. Later visits reuse it, so
        /// each tab keeps its native view between switches.
        /// </summary>
        private void LoadCurrentPage()
        {
            var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(CurrentPage);
            if (renderer == null)
            {
                renderer = Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(CurrentPage, Context);
                Xamarin.Forms.Platform.Android.Platform.SetRenderer(CurrentPage, renderer);
                AddView(renderer.View);
            }
            else
            {
                // Appearing is sent only for NavigationPage children and only after the first bar
                // has been built.
                if (IsInstance)
                {
                    (CurrentPage as Xamarin.Forms.NavigationPage)?.SendAppearing();
                }
            }
            renderer.View.Visibility = ViewStates.Visible;
        }
        /// <summary>
        /// The previous page is made invisible, not removed, so its renderer can be shown again
        /// without rebuilding.
        /// </summary>
        private void UnloadCurrentPage()
        {
            if (CurrentPage != null)
            {
                if (IsInstance)
                {
                    (CurrentPage as Xamarin.Forms.NavigationPage)?.SendDisappearing();
                }
                var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(CurrentPage);
                if (renderer != null)
                {
                    renderer.View.Visibility = ViewStates.Invisible;
                }
            }
        }
        /// <summary>
        /// Returns the top page of a NavigationPage child if it is a BaseContentPage, and null
        /// otherwise.
        /// </summary>
        private Pages.BaseContentPage GetViewPage()
        {
            if (CurrentPage is Xamarin.Forms.NavigationPage navigationPage)
            {
                return navigationPage.CurrentPage as Pages.BaseContentPage;
            }
            return null;
        }
    }
}
