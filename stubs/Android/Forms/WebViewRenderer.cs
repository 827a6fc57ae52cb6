// Stands in for Xamarin.Forms.Platform.Android's WebViewRenderer: it loads the element's source into the system WebView,
// tells the element when a navigation starts (the app may cancel it) and when it ends, sets the element's source to the
// page reached, and runs the element's scripts there.
using System.ComponentModel;
using System.Threading.Tasks;
using AContext = Android.Content.Context;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms.Platform.Android
{
    public class WebViewRenderer : ViewRenderer<WebView, AWebView>, IWebViewDelegate
    {
        private const string AssetBase = "file:///android_asset/";
        private bool ignoreSourceChanges;

        public WebViewRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                ((IWebViewController)e.OldElement).EvaluateJavaScriptRequested -= Evaluate;
            }
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    var web = new AWebView(Context);
                    web.LinkTapped = SendNavigatingCanceled;
                    web.PageFinished = Finished;
                    SetNativeControl(web);
                }
                ((IWebViewController)e.NewElement).EvaluateJavaScriptRequested += Evaluate;
                Load();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
            {
                Load();
            }
        }

        private void Load()
        {
            if (!ignoreSourceChanges)
            {
                Element.Source?.Load(this);
            }
        }

        public void LoadUrl(string url)
        {
            if (!SendNavigatingCanceled(url))
            {
                Control.LoadUrl(url);
            }
        }

        public void LoadHtml(string html, string baseUrl)
        {
            Control.LoadData(html, baseUrl ?? AssetBase);
        }

        /// <summary>Raises Navigating for the address; true when the app cancelled it.</summary>
        private bool SendNavigatingCanceled(string url)
        {
            if (Element == null || string.IsNullOrWhiteSpace(url))
            {
                return true;
            }
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            ((IWebViewController)Element).SendNavigating(args);
            return args.Cancel;
        }

        /// <summary>A page came or failed: the element's source becomes it and the element hears; not for HTML shown on the asset base.</summary>
        private void Finished(string url, bool success)
        {
            if (Element == null || url == AssetBase)
            {
                return;
            }
            var source = new UrlWebViewSource { Url = url };
            ignoreSourceChanges = true;
            ((IElementController)Element).SetValueFromRenderer(WebView.SourceProperty, source);
            ignoreSourceChanges = false;
            ((IWebViewController)Element).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url,
                success ? WebNavigationResult.Success : WebNavigationResult.Failure));
        }

        private Task<string> Evaluate(string script) => Task.FromResult(Control.EvaluateJavascript(script));
    }
}
