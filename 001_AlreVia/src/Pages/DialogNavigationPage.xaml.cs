/*
 * Wraps a root page in a navigation bar meant to be shown modally. A close button on the toolbar
 * pops the modal stack without animation and then raises PageClosed. The status bar theme is set
 * to match the bar color.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlreVia.Service;

namespace AlreVia.Pages
{
	public partial class DialogNavigationPage : NavigationPage
	{
        /// <summary>
        /// Starts with an empty handler, so it is never null. Handlers receive a null sender and
        /// null args.
        /// </summary>
        public event EventHandler<EventArgs> PageClosed = (s, e) => { };
        protected bool IsLoading = false;
        #region Constructor

        public DialogNavigationPage(Page root, string closeButton = "ic_navibar_close_wh")
			: base(root)
        {
			InitializeComponent();

            // NavigationPage_BarColor
            this.BarBackgroundColor = Constants.AppColor;
            this.BarTextColor = Color.White;

            // The toolbar item has empty text and shows only the closeButton icon.
            this.ToolbarItems.Add(new ToolbarItem("", closeButton, () => ClosePage()) { Priority = 5 });

            //status bar ColorTheme
            DependencyService.Get<IStatusBar>().SetColorTheme(this.BarBackgroundColor, this.BarBackgroundColor != Color.White);
        }

        /// <summary>
        /// The chained constructor runs first and sets the theme for the default color, then this
        /// body sets it again for backcolor.
        /// </summary>
        public DialogNavigationPage(Page root, Color backcolor) : this(root, "ic_navibar_close_wh")
        {
            this.BarBackgroundColor = backcolor;
            //status bar ColorTheme
            DependencyService.Get<IStatusBar>().SetColorTheme(this.BarBackgroundColor, this.BarBackgroundColor != Color.White);
        }

        #endregion

        #region method

        private void ClosePage()
        {
            // This call is not awaited, so PageClosed can fire before the pop completes.
            this.Navigation.PopModalAsync(false);
            PageClosed?.Invoke(null, null);
        }
        #endregion

        #region Override

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        #endregion
    }
}
