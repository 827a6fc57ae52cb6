// Stands in for the system WebView's page loading (Android.Webkit.WebView): it fetches a page over the network (or from
// the app's assets for file:///android_asset/), keeps the page's address, title, text and links, follows a link the user
// taps unless the app takes it, and answers a script asking document.title. The Forms renderer over it hears each load end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.StandIn;

namespace Android.Webkit
{
    public partial class WebView
    {
        private const string AssetBase = "file:///android_asset/";
        private int loads;

        /// <summary>The page shown; null before a load succeeds or after one fails.</summary>
        internal WebPage Page { get; private set; }

        /// <summary>Asked when the user taps a link, with its address: true when the app took the link (the page stays).</summary>
        internal Func<string, bool> LinkTapped;

        /// <summary>A load ended (on the main loop): the address and whether the page came.</summary>
        internal Action<string, bool> PageFinished;

        /// <summary>Loads the address in the background; the newest load wins.</summary>
        internal void LoadUrl(string url)
        {
            var load = ++loads;
            var agent = Settings.UserAgentString;
            Task.Run(async () =>
            {
                string html = null;
                try
                {
                    if (url.StartsWith(AssetBase, StringComparison.Ordinal))
                    {
                        var file = Path.Combine(AndroidDevice.AssetsDirectory, Uri.UnescapeDataString(url.Substring(AssetBase.Length).Split('?', '#')[0]));
                        html = File.Exists(file) ? File.ReadAllText(file) : null;
                    }
                    else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    {
                        using (var request = new HttpRequestMessage(HttpMethod.Get, AndroidDevice.WebRoute(url)))
                        {
                            request.Headers.TryAddWithoutValidation("User-Agent", agent);
                            using (var response = await AndroidDevice.Network.SendAsync(request))
                            {
                                html = response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
                            }
                        }
                    }
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException)
                {
                    html = null;
                }
                MainLoop.Post(() => Show(load, url, html));
            });
        }

        /// <summary>Shows the HTML as the page at the base address.</summary>
        internal void LoadData(string html, string baseUrl)
        {
            var load = ++loads;
            MainLoop.Post(() => Show(load, baseUrl, html));
        }

        private void Show(int load, string url, string html)
        {
            if (load != loads)
            {
                return;
            }
            Page = html == null ? null : WebPage.Parse(url, html);
            PageFinished?.Invoke(url, html != null);
        }

        /// <summary>The user taps the link to the address (relative to the page).</summary>
        internal void ClickLink(string href)
        {
            var url = Page == null || !Uri.TryCreate(new Uri(Page.Url), href, out var full) ? href : full.AbsoluteUri;
            if (LinkTapped?.Invoke(url) != true)
            {
                LoadUrl(url);
            }
        }

        /// <summary>The script's result as JSON: the page's title for document.title, else null.</summary>
        internal string EvaluateJavascript(string script)
        {
            return script?.Trim().TrimEnd(';').Trim() == "document.title" && Page != null
                ? "\"" + (Page.Title ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""
                : "null";
        }
    }
}

namespace Android.StandIn
{
    public static partial class AndroidDevice
    {
        /// <summary>Where the device's network sends a web or video view's request for an address (the host points real hosts at stand-ins).</summary>
        public static Func<string, string> WebRoute { get; set; } = url => url;

        /// <summary>The device's network connection, as the web and video views use it.</summary>
        internal static readonly HttpClient Network = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    }

    /// <summary>A page a web view shows: its address, title, visible text and links (text and address as written).</summary>
    public sealed class WebPage
    {
        public string Url { get; private set; }
        public string Title { get; private set; }
        public IReadOnlyList<string> Lines { get; private set; }
        public IReadOnlyList<(string Text, string Href)> Links { get; private set; }

        private static readonly RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        internal static WebPage Parse(string url, string html)
        {
            var title = Regex.Match(html, "<title[^>]*>(.*?)</title>", Options);
            var links = Regex.Matches(html, "<a\\s[^>]*?href\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)'|([^\\s>]+))[^>]*>(.*?)</a>", Options).Cast<Match>()
                .Select(m => (Flat(m.Groups[4].Value), WebUtility.HtmlDecode(m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value))).ToList();
            var body = Regex.Replace(html, "<(head|script|style)[^>]*>.*?</\\1>", "", Options);
            body = Regex.Replace(body, "<(br|p|div|li|tr|h[1-6]|/p|/div|/li|/tr|/h[1-6])\\b[^>]*>", "\n", Options);
            var lines = body.Split('\n').Select(Flat).Where(l => l.Length > 0).ToList();
            return new WebPage
            {
                Url = url,
                Title = title.Success ? Flat(title.Groups[1].Value) : null,
                Lines = lines,
                Links = links,
            };
        }

        /// <summary>The text of a piece of HTML: tags dropped, entities decoded, white space closed up.</summary>
        private static string Flat(string html) =>
            Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")), "\\s+", " ").Trim();
    }
}
