/*
 * Shows a loading view, waits for PushView to load its data, then shows that view on success or an
 * error view on failure. The result is returned to the base page.
 */
using Xamarin.Forms;
using System.Threading.Tasks;
using System;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using AlreVia.Pages.Settings;

namespace  AlreVia.Pages
{
    public partial class  PushPage : BaseContentPage
    {
        /// <summary>
        /// Push View
        /// </summary>
        /// <value>Push View</value>
        private PushView PushView { get; set; }
        /// <summary>
        /// Constructor
        /// </summary>
        public PushPage()
        {
            InitializeComponent();

            // The view gets this page as its owner and is created once, so each reload reuses the
            // same instance.
            this.PushView = new PushView(this);
        }

        /// <summary>
        /// データ読み込み非同期
        /// </summary>
        /// <returns>読み込み成功可否</returns>
        protected override async Task<bool> LoadingAsync()
        {
            // Content changes are queued on the UI thread because the code after the await may
            // resume on another thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.Content = this.Loading;
            });

            bool isSuccess = await this.PushView.LoadingAsync();

            Device.BeginInvokeOnMainThread(() =>
            {
                if (isSuccess)
                {
                    this.Content = this.PushView;
                }
                else
                {
                    this.Content = this.LoadingError;
                }
            });
            // The result is returned right away, possibly before the queued content swap has run.
            return isSuccess;
        }
    }
}
