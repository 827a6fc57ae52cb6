/*
 * Builds the home screen as a carousel of views, with one header button per content item from
 * ContantsMangaer, and rebuilds both whenever App.ChangeContents fires or the page is entered with
 * no view model yet. Header buttons and carousel views are created in the same loop, so the index
 * of a button in Header.Children always matches the index of its view in VM.ItemsSource. Selecting
 * a position highlights its button, refreshes that view if it is stale and cancels the others. The
 * page also handles navigation bar and status bar colours for pages pushed over it and popped
 * back, and opens announcement links.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AlreVia.Service;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlreVia.Pages.Home
{
    /// <summary>
    /// ホーム画面
    /// </summary>
    public partial class HomePage : BaseContentPage
    {
        /// <summary>
        /// 表示状態のView
        /// </summary>
        HomeViewModel VM;

        /// <summary>
        /// Reads and writes the carousel position directly, so the page keeps no separate selection
        /// state.
        /// </summary>
        public int SelectedIndex
        {
            get { return Carousel.Position; }
            set { Carousel.Position = value; }
        }

        /// <summary>
        /// テロップのViewにアクセスするためのプロパティ
        /// </summary>
        public ContentView Telop
        {
            get { return NewsTelop; }
        }

        /// <summary>
        /// 親画面のNavigationPage
        /// </summary>
        NavigationPage ParentPage;

        /// <summary>
        /// 画面サイズの横幅
        /// </summary>
        double DisplayWidth;
        /// <summary>
        /// 画面サイズの縦幅
        /// </summary>
        double DisplayHeight;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HomePage()
        {
            InitializeComponent();

            /// 画面更新イベントの登録
            App.ChangeContents += SetUpContents;
        }

        /// <summary>
        /// 画面を開く時の挙動
        /// </summary>
        public override void Enter()
        {
            base.Enter();

            /// 表示状態の情報がNULLのとき特殊処理で画面を繋げている為
            /// 手動で画面を更新する処理を呼ぶ
            if (VM == null)
            {
                // After this first build VM is no longer null, so later Enter calls skip it and
                // depend on App.ChangeContents for rebuilds.
                SetUpContents(null, null);
            }
        }

        /// <summary>
        /// スクロールのトップに移動する
        /// </summary>
        public void ScrollTop()
        {
            (VM.ItemsSource.FirstOrDefault() as TopView)?.ScrollTop();
        }

        /// <summary>
        /// コンテンツを更新する処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SetUpContents(object sender, EventArgs e)
        {
            /// ViewのList
            var list = ContantsMangaer.GetContents(true, false, false);

            /// ヘッダーメニューをクリアする
            Header.Children.Clear();

            /// ビューモデル
            var models = new ObservableCollection<AbstructHomeView>();

            // Creating the button and the view in the same pass keeps Header.Children[i] and
            // models[i] aligned, which Button_Clicked and Carousel_PositionSelected depend on.
            for (int i = 0; i < list.Count; i++)
            {
                // Only the item at the current carousel position starts active, so a rebuild keeps
                // the highlight; with Position 2 and four items, only the third button is active.
                var button = new HomePageButton(list[i], Carousel.Position == i);
                button.Clicked += Button_Clicked;

                // TargetType must derive from AbstructHomeView and have a parameterless
                // constructor; otherwise Activator throws or the as-cast gives null and the next
                // line throws.
                var home = Activator.CreateInstance(button.TargetType) as AbstructHomeView;
                home.BindingContext = button.TargetParam;
                home.ThemeColor = button.ThemeColor;
                home.ForeColor = button.ForeColor;
                home.TargetParam = button.TargetParam;
                home.HomePage = this;
                models.Add(home);

                /// メニュー追加
                Header.Children.Add(button);
            }

            // The whole collection is replaced, so views from an earlier build are dropped rather
            // than reused.
            this.BindingContext = VM = new HomeViewModel(models);
        }

        /// <summary>
        /// 親の値がセットされる時の挙動
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            /// 親ページの登録
            var navi = Parent as NavigationPage;

            /// NavigationPage用のイベント登録
            navi.Popped += NaviPage_Popped;
            // These handlers put the app colours back on the bar when pages pushed over this one
            // are popped.
            navi.PoppedToRoot += NaviPage_PoppedToRoot;
        }

        /// <summary>
        /// NavigationPageが最上位までもどる時に行うイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void NaviPage_PoppedToRoot(object sender, NavigationEventArgs e)
        {
            var page = e.Page as BaseContentPage;
            var navi = sender as NavigationPage;
            // Colours are reset only when the popped page is a BaseContentPage and the sender is a
            // NavigationPage.
            if (page != null && navi != null)
            {
                navi.BarBackgroundColor = Constants.AppColor;
                navi.BarTextColor = Constants.AppTitleColor;
                DependencyService.Get<IStatusBar>().SetColorTheme(Constants.AppColor, false);
            }
        }

        /// <summary>
        /// NavigationPageが戻る時に行うイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void NaviPage_Popped(object sender, NavigationEventArgs e)
        {
            var page = e.Page as BaseContentPage;
            var navi = sender as NavigationPage;
            // Resets only once the stack is back to this root page; for a stack of Home, A and B,
            // popping B leaves 2 pages and keeps A's colours, and popping A leaves 1 and restores
            // the app colours.
            if (page != null && navi != null && navi.Navigation.NavigationStack.Count <= 1)
            {
                navi.BarBackgroundColor = Constants.AppColor;
                navi.BarTextColor = Constants.AppTitleColor;
                DependencyService.Get<IStatusBar>().SetColorTheme(Constants.AppColor, false);
            }
        }

        /// <summary>
        /// NavigationPageに新しいページが追加される時に行うイベント
        /// </summary>
        /// <param name="page"></param>
        /// <param name="animation"></param>
        public void NaviPagePushed(BaseContentPage page, bool animation)
        {
            var navi = Parent as NavigationPage;
            if (navi != null)
            {
                // The bar takes the new page's colours before the push, and the status bar is
                // themed only after the push completes.
                navi.BarBackgroundColor = page.BarBackgroundColor;
                navi.BarTextColor = page.BarTextColor;
                Navigation.PushAsync(page, animation).ContinueWith(async arg =>
                {
                    DependencyService.Get<IStatusBar>().SetColorTheme(page.BarBackgroundColor, page.LightStatusBar);
                });
            }
        }

        /// <summary>
        /// 読み込み時の挙動
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> LoadingAsync()
        {
            // With no views there is nothing to refresh, and Carousel.Position would index into an
            // empty list.
            if (VM.ItemsSource.Count == 0)
            {
                return true;
            }

            int limitMinute = 3;
            // ParentPage is set on the first OnAppearing, so no timed refresh happens before the
            // page has been shown once.
            if (ParentPage != null)
            {
                var lastSpan = DateTime.Now.Subtract(LastLoadingTime).TotalMinutes;
                // Refreshes only when the last load is more than 3 minutes old; 4 minutes triggers
                // a refresh, exactly 3 does not.
                if (lastSpan > limitMinute)
                {
                    // Refresh works on views, so it is queued onto the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        /// 表示状態の更新
                        VM.ItemsSource[Carousel.Position].Refresh();
                    });
                }
            }

            return true;
        }

        /// <summary>
        /// 画面サイズ取得時の挙動
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // The first call only records the size; later calls pin the content size only when
            // both dimensions change, as when 375x667 rotates to 667x375.
            if (DisplayWidth > 0 && DisplayHeight > 0)
            {
                if (DisplayWidth != width && DisplayHeight != height)
                {
                    Content.WidthRequest = width;
                    Content.HeightRequest = height;
                }
            }

            DisplayWidth = width;
            DisplayHeight = height;
        }

        /// <summary>
        /// Viewを切り替える
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ChangeCarousel(object sender, EventArgs e)
        {
            int pos;
            // The sender's text is taken as the carousel index, and any text that is not a number
            // is ignored.
            if (int.TryParse(sender.ToString(), out pos))
            {
                Carousel.Position = pos;
            }
        }

        /// <summary>
        /// 現在表示しているViewの更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Carousel_PositionSelected(object sender, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs e)
        {
            if (VM.ItemsSource.Count == 0)
            {
                return;
            }

            // Logs the type name of the view that was just selected.
            App.Logger.Write(VM.ItemsSource[e.NewValue].GetType().Name);

            for (int i = 0; i < Header.Children.Count; i++)
            {
                var button = Header.Children[i] as HomePageButton;
                // Exactly the button whose index equals the new position becomes active.
                button.IsActive = i == e.NewValue;

                /// 選択されたビューの更新
                if (button.IsActive)
                {
                    App.ActiveHomeView = VM.ItemsSource[i];
                    // Records a point through IncoPoint.Controller, keyed by the selected view's
                    // type name.
                    IncoPoint.Controller.PointUp(button.TargetType.ToString(), 1, false);
                    var span = DateTime.Now.Subtract(VM.ItemsSource[i].LastUpdate).TotalMinutes;
                    // A view reloads only when it is older than its own LoadingTimeSpan; with a
                    // span of 5 and a last update 6 minutes ago it refreshes.
                    if (span > VM.ItemsSource[i].LoadingTimeSpan)
                    {
                        // The timestamp is set before Refresh, so selecting the view again right
                        // away does not start a second reload.
                        VM.ItemsSource[i].LastUpdate = DateTime.Now;
                        VM.ItemsSource[i].Refresh();
                    }

                    // Keeps the selected header button centred in the scrolling menu, without
                    // animation and without awaiting.
                    Scroll.ScrollToAsync(button, ScrollToPosition.Center, false);
                }
                else
                {
                    // Views that are not selected have their work cancelled.
                    VM.ItemsSource[i].Cancel();
                }
            }
        }

        /// <summary>
        /// メニュー内ボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Button_Clicked(object sender, EventArgs e)
        {
            // Because buttons and views are aligned, the button's index is the carousel position;
            // a sender that is not a HomePageButton gives -1.
            Carousel.Position = Header.Children.IndexOf(sender as HomePageButton);
        }

        /// <summary>
        /// 画面が開く時にルーティンするイベント
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Set to true while the page is visible and back to false in OnDisappearing.
            Carousel.CanSetNativeView = true;

            /// ステータスバーの色指定
            DependencyService.Get<IStatusBar>().SetColorTheme(Constants.AppColor, false);

            // ParentPage is null only before the first appearance, so this block runs once and the
            // PositionSelected handler is added once.
            if (ParentPage == null)
            {
                /// 画面パーツを一回再描画する
                if (Device.RuntimePlatform.Equals(Device.iOS))
                {
                    // Called directly before the handler is attached, so the first view is
                    // activated on iOS without waiting for a selection event.
                    Carousel_PositionSelected(Carousel, new CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs() { NewValue = 0 });
                }
                ParentPage = (NavigationPage)Parent;
                ParentPage.BarBackgroundColor = Constants.AppColor;
                ParentPage.BarTextColor = Constants.AppTitleColor;

                Carousel.PositionSelected += Carousel_PositionSelected;
            }
        }

        /// <summary>
        /// 画面が終わる時にルーティンするイベント
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Carousel.CanSetNativeView = false;
        }

        /// <summary>
        /// 設定ボタンのClickedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Handle_Clicked_Setting(object sender, EventArgs e)
        {
            // Settings open modally in their own NavigationPage that uses the app colour.
            Navigation.PushModalAsync(
                new NavigationPage(
                    new MenuPage(){ BackColor = Constants.AppColor,  ForeColor=Color.White}
                )
                {
                    BarBackgroundColor = Constants.AppColor,
                    BarTextColor =Color.White,
                }, false
            );
        }

        /// <summary>
        /// お知らせ画面のボタンのClickedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Handle_Clicked_Notifications(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(
                new NavigationPage(
                    new PushHistoryPage()
                )
                {
                    BarBackgroundColor = Constants.AppColor,
                    BarTextColor = Color.White,
                }, false);
        }

        /// <summary>
        /// サイズ情報が更新された時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void View_SizeChanged(object sender, EventArgs e)
        {
            AlreVia.Functions.ViewSizeChanged(sender, e);
        }

        /// <summary>
        /// お知らせのリンク先を種類に応じて表示する
        /// </summary>
        /// <param name="item"></param>
        public void PushAnnounce(Items.AnnounceItems item)
        {
            IncoPoint.Controller.PointUp("Announce", 1, false);
            // Announcements without a URL only record the point and open nothing.
            if (!string.IsNullOrEmpty(item.Url))
            {
                IncoPoint.Controller.PointUp("Announce", 1, false);
                // "ex" opens the URL as given, "in" resolves it through GetActionUrl and opens it
                // in the browser, and "pdf" resolves a "files/{Url}" path; any other link type
                // does nothing.
                switch (item.LinkType)
                {
                    /// 外部リンク
                    case "ex":
                        Launcher.OpenAsync(new Uri(item.Url));
                        break;
                    /// 内部リンク
                    case "in":
                        Browser.OpenAsync(AlreVia.Http.WebRequest.GetActionUrl(item.Url), BrowserLaunchMode.SystemPreferred);
                        break;
                    /// PDF
                    case "pdf":
                        var view = DependencyService.Get<IPdfViewer>().Get(item.Name, AlreVia.Http.WebRequest.GetActionUrl(string.Format("files/{0}", item.Url)));
                        // When no PDF viewer is returned, no page is pushed.
                        if (view != null)
                        {
                            view.HorizontalOptions = LayoutOptions.FillAndExpand;
                            view.VerticalOptions = LayoutOptions.FillAndExpand;
                            // Going through NaviPagePushed applies the bar and status bar colours
                            // to the PDF page.
                            NaviPagePushed(new PdfViewPage(item.Name, view)
                            {
                                BarBackgroundColor = Constants.AppColor,
                                BarTextColor = Constants.AppTitleColor
                            }, App.Animation);
                        }
                        break;
                }
            }
        }
    }
}
