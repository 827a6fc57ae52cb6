/*
 * Wraps a single WebView as the view's content and passes Source straight through to it, so
 * reading or setting Source acts on that WebView.
 */
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// HTML(Source)を表示するビュー
    /// </summary>
    public class HtmlContentView : ContentView
    {
        readonly WebView web = new WebView();

        public HtmlContentView()
        {
            Content = web;
        }

        /// <summary>
        /// 表示するHTML
        /// </summary>
        public WebViewSource Source
        {
            get { return web.Source; }
            set { web.Source = value; }
        }
    }
}
