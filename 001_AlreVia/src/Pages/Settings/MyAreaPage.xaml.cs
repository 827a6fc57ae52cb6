/*
 * Shows a loading placeholder, awaits the page's own MyAreaView load, then swaps in either that
 * view or the error view, and reports the outcome to the caller.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Settings
{

    /// <summary>
    /// マイエリアページ。マイエリア情報を表示及び、
    /// 新しいマイエリアの追加を行う。
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAreaPage : BaseContentPage
    {
        /// <summary>
        /// マイエリアビュー
        /// </summary>
        private MyAreaView MyAreaView { get; set; }


        /// <summary>
        /// マイエリアページのコンストラクタ。
        /// </summary>
        public MyAreaPage()
        {
            InitializeComponent();
            // Created once per page, so every later LoadingAsync call reloads this same view
            // instance.
            MyAreaView = new MyAreaView(this);
        }


        /// <summary>
        /// 読み込みを行います。
        /// </summary>
        /// <returns>成功または失敗のどちらか</returns>
        protected override async System.Threading.Tasks.Task<bool> LoadingAsync()
        {
            // 読み込み中
            Device.BeginInvokeOnMainThread(() => Content = Loading);
            // Content is set only inside BeginInvokeOnMainThread before and after this await, so
            // the page's UI changes are queued to the main thread.
            bool isSuccess = await MyAreaView.LoadingAsync();

            // 読み込み結果
            Device.BeginInvokeOnMainThread(() =>
            {
                if (isSuccess)
                {
                    Content = MyAreaView;
                }
                else
                {
                    Content = LoadingError;
                }
            });

            // The result is returned without waiting for the queued content swap to run.
            return isSuccess;
        }
    }
}
