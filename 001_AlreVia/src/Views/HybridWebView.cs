/*
 * WebView that holds one callback for strings from the page. Registering again replaces the
 * previous callback, and invoking with none registered does nothing.
 */
using System;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// ページ内のJavaScriptからアプリの処理を呼び出せるWebView
    /// </summary>
    public class HybridWebView : WebView
    {
        Action<string> action;

        /// <summary>
        /// JavaScriptから呼ばれる処理を登録
        /// </summary>
        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        /// <summary>
        /// 登録された処理を呼び出す(ページのJavaScriptから)
        /// </summary>
        public void InvokeAction(string data)
        {
            action?.Invoke(data);
        }
    }
}
