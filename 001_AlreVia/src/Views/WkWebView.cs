/*
 * WebView with a bindable Title, null by default, and a thin wrapper that runs a script in the
 * page and returns the result.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// JavaScriptの実行結果とページタイトルを返すWebView
    /// </summary>
    public class WkWebView : WebView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(WkWebView), null);

        /// <summary>
        /// 表示中のページタイトル(表示側が読み込んだページから設定する)
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// JavaScriptを実行して結果を返す
        /// </summary>
        public Task<string> JsRequested(string script)
        {
            // Passes straight through to EvaluateJavaScriptAsync, so the task completes with
            // whatever string the platform returns for the script's value.
            return EvaluateJavaScriptAsync(script);
        }
    }
}
