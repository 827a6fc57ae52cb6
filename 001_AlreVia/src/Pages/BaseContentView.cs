/*
 * Base class for content views hosted inside a page. It carries bar colours and a root navigation
 * page that are applied before a modal page is pushed. It also wires the error view's Retry event
 * to rerun OnBindingContextChanged, so reload logic placed in that override runs again. The
 * remaining virtual hooks do nothing by default.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlreVia.Pages
{
    public abstract class BaseContentView : ContentView
    {
        public virtual bool IsPultoRefresh => false;

        public virtual async Task<bool> Refresh()
        {
            await Task.Delay(0);
            return true;
        }

        public bool IsLoading { get; set; } = false;

        public BaseContentView()
        {
            Loading = new LoadingView();
            LoadingError = new LoadingErrorView();

            // On Retry, binding-context handling is raised again. This is the only retry path this
            // view has.
            LoadingError.Retry += (a, b) =>
            {
                OnBindingContextChanged();
            };
        }

        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public BaseNavigationPage RootNavigation { get; set; }

        public string AccessParmeter { get; set; }

        protected readonly LoadingView Loading;
        protected readonly LoadingErrorView LoadingError;

        /// <summary>
        /// RootNavigation must be set before this is called, because its bar colours are assigned
        /// before the modal page is pushed without animation.
        /// </summary>
        protected void PushModalPage(Page page)
        {
            RootNavigation.BarBackgroundColor = BackColor;
            RootNavigation.BarTextColor = ForeColor;

            Navigation.PushModalAsync(page, false);
        }

        protected NavigationPage NavPage()
        {
            return RootNavigation;
        }

        protected override void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }

        public virtual void SetLoading()
        {

        }

        /// <summary>
        /// 更新UIコンポーネントの情報を再取得
        /// </summary>
        public virtual void SetContents()
        {
        }

        public virtual void SetContents(bool isLoad)
        {
        }

        /// <summary>
        /// 表示する
        /// </summary>
        public virtual void Active()
        {

        }

        /// <summary>
        /// 非表示にする
        /// </summary>
        public virtual void DeActive()
        {

        }
        /// <summary>
        /// Raises PropertyChanged with the name "OnChangeRenderer", so any listener that checks for
        /// that name can react on demand.
        /// </summary>
        public void OnChangeRenderer()
        {
            OnPropertyChanged("OnChangeRenderer");
        }
    }
}
