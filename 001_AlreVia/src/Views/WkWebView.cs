using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// JavaScriptの実行結果とページタイトルを返すWebView
    /// </summary>
    public class WkWebView : WebView
    {
        /// <summary>
        /// 表示中のページタイトル、読み込み完了ごとに更新
        /// </summary>
        public string Title { get; private set; }

        public WkWebView()
        {
            Navigated += async (sender, e) =>
            {
                if (e.Result == WebNavigationResult.Success)
                {
                    Title = await JsRequested("document.title");
                }
            };
        }

        /// <summary>
        /// JavaScriptを実行して結果を返す
        /// </summary>
        public Task<string> JsRequested(string script)
        {
            return EvaluateJavaScriptAsync(script);
        }
    }
}
