/*
 * Base class for content pages. Each time the page appears it starts LoadingAsync on a background
 * task, unless an earlier load reported success, and stores the result in IsLoading. While the
 * page is visible, the error view's Retry event runs the load again. The class also exposes
 * bindable colours for the navigation bar, a back-button title that is forwarded to
 * NavigationPage, and helpers that swap a single BottomSheetView in and out of a RelativeLayout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlreVia.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace AlreVia.Pages
{
    public abstract class BaseContentPage : ContentPage
    {
        protected const int BOTTOM_MARGIN = 60;

        /// <summary>
        /// Holds the result of the last LoadingAsync run. It is written from a thread-pool thread
        /// when that run finishes. Once it is true, OnAppearing neither reloads nor logs.
        /// </summary>
        public bool IsLoading = false;

        /// <summary>
        /// The default returns true at once, so a subclass that does not override it counts as
        /// loaded after its first appearance. Returning false makes the next appearance load again.
        /// </summary>
        protected virtual async Task<bool> LoadingAsync()
        {
            await Task.Delay(0);
            return true;
        }

        public virtual void Cleaning()
        {

        }

        protected DateTime LastLoadingTime = DateTime.MinValue;

        protected readonly LoadingView Loading = new LoadingView();
        protected readonly LoadingErrorView LoadingError = new LoadingErrorView();

        public static readonly BindableProperty BarBackgroundColorProperty =
            BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(BaseContentPage), Color.Transparent);

        public static readonly BindableProperty BarTextColorProperty =
            BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(BaseContentPage), Color.Transparent);

        public static readonly BindableProperty LightStatusBarProperty =
            BindableProperty.Create("StatusBarTextColor", typeof(bool), typeof(BaseContentPage), false);

        public Color BarBackgroundColor
        {
            get { return (Color)GetValue(BarBackgroundColorProperty); }
            set { SetValue(BarBackgroundColorProperty, value); }
        }
        public Color BarTextColor
        {
            get { return (Color)GetValue(BarTextColorProperty); }
            set { SetValue(BarTextColorProperty, value); }
        }

        public bool LightStatusBar
        {
            get { return (bool)GetValue(LightStatusBarProperty); }
            set { SetValue(LightStatusBarProperty, value); }
        }

        /// <summary>
        /// The change callback copies the new value into NavigationPage's back-button title.
        /// Setting this property therefore replaces the default set in the constructor.
        /// </summary>
        public static readonly BindableProperty BackButtonTitleProperty =
            BindableProperty.Create(nameof(BackButtonTitle), typeof(string), typeof(BaseContentPage), null,
                propertyChanged: (bindable, oldValue, newValue) => Xamarin.Forms.NavigationPage.SetBackButtonTitle(bindable, (string)newValue));

        /// <summary>
        /// 次の画面に表示する戻るボタンの文字
        /// </summary>
        public string BackButtonTitle
        {
            get { return (string)GetValue(BackButtonTitleProperty); }
            set { SetValue(BackButtonTitleProperty, value); }
        }

        public BaseContentPage()
        {
            // This is the default back-button text. BackButtonTitle's change callback overwrites
            // it whenever that property is set.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "戻る");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Loading and the page-name log entry happen only while no successful load is
            // recorded. After a load that returned false, both happen again on the next
            // appearance.
            if (!IsLoading)
            {
                LoadingPage(null, null);
                
                App.Logger.Write(this.GetType().Name, null);
            }

			// The handler is added on every appearance and removed in OnDisappearing, so one
			// subscription is active per visible period. Retry reloads even when IsLoading is
			// already true.
			LoadingError.Retry += LoadingPage;
		}

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            LoadingError.Retry -= LoadingPage;
        }

        /// <summary>
        /// The task is not awaited, so OnAppearing returns before loading ends. IsLoading stays
        /// false until LoadingAsync completes.
        /// </summary>
        void LoadingPage(object sender, EventArgs e)
        {
			Task.Run(async () =>
			{
				// LoadingAsync runs on a thread-pool thread, so overrides must marshal any UI work
				// to the main thread.
				IsLoading = await LoadingAsync();
            });
        }

        public virtual void Enter() { }

        public virtual void Exit() { }

        /// <summary>
        /// The sheets are collected first and removed afterwards, because removing items from
        /// Children while enumerating it would break the enumeration.
        /// </summary>
        protected void RemoveSheetView(RelativeLayout contentLayout)
        {
            var view = new List<BottomSheetView>();
            foreach (var sendView in contentLayout.Children)
            {
                if (sendView is BottomSheetView)
                {
                    view.Add(sendView as BottomSheetView);
                }
            }

            foreach (var sendView in view)
            {
                contentLayout.Children.Remove(sendView);
            }
        }

        public void ShowSheetView(RelativeLayout contentLayout, BottomSheetView sheetView)
        {
            // Old sheets are removed right away, while the new one is added later on the main
            // thread. Passing null only clears the existing sheets.
            RemoveSheetView(contentLayout);

            if (sheetView != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var insets = On<iOS>().SafeAreaInsets().Bottom;

                    // The four constraints give the sheet the parent's position and size, so it
                    // covers the whole layout.
                    contentLayout.Children.Add(sheetView,
                        Constraint.RelativeToParent((parent) => { return parent.X; }),
                        Constraint.RelativeToParent((parent) => { return parent.Y; }),
                        Constraint.RelativeToParent((parent) => { return parent.Width; }),
                        Constraint.RelativeToParent((parent) => { return parent.Height; })
                        );

                    // Only on Android does the sheet receive a reference to its host layout.
                    if (Device.RuntimePlatform.Equals("Android"))
                    {
                        sheetView.SetRelativeLayout(contentLayout);
                    }
                    // Moves the sheet to the top of the z-order so it is drawn above its siblings.
                    contentLayout.RaiseChild(sheetView);
                });
            }
        }

        /// <summary>
        /// Closes the topmost modal page without animation.
        /// </summary>
        protected void Handle_Close_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync(false);
        }
    }
}
