/*
 * Makes URLs in a LinkerLabel's text clickable. When the text changes, the renderer scans it with
 * a regular expression and wraps each match in a clickable span coloured with the label's
 * LinkColor. A tap on a link passes the matched URL string to the label's Command. The spanned
 * text replaces the native TextView's text, and a link movement method lets the spans receive
 * taps.
 */
using System;
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(AlreVia.Views.LinkerLabel), typeof(AlreVia.Droid.Renderers.LinkerLabelRenderer))]
namespace AlreVia.Droid.Renderers
{
    public class LinkerLabelRenderer : LabelRenderer
    {
        /// <summary>
        /// Typed view of Element, used to read LinkColor and Command.
        /// </summary>
        AlreVia.Views.LinkerLabel Label => (AlreVia.Views.LinkerLabel)this.Element;
        public LinkerLabelRenderer(Android.Content.Context context) : base(context){}
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
        }
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Links are rebuilt when the "Renderer" or Text property changes. Changes to any other
            // property do not re-scan the text here.
            if (e.PropertyName == "Renderer" || e.PropertyName == Xamarin.Forms.Label.TextProperty.PropertyName)
            {
                UpdateLinker();
            }
        }
        /// <summary>
        /// Rebuilds the whole spanned text from scratch on every call, so links from earlier text
        /// never remain.
        /// </summary>
        void UpdateLinker()
        {
            // Null or empty text is not scanned and the control is left as it is.
            if (string.IsNullOrEmpty(Element.Text))
            {
                return;
            }
            var spannableString = new Android.Text.SpannableString(Element.Text);
            var label = Element as AlreVia.Views.LinkerLabel;
            const string urlMatcherPattern = "(http(s)?|ftp)(:\\/\\/[-_.!~*\\'()a-zA-Z0-9;\\/?:\\@&=+\\$,%#]+)";
            Regex urlMatcher = new Regex(urlMatcherPattern);

            var matches = urlMatcher.Matches(Label.Text);
            foreach (Match m in matches)
            {
                // For the example above, the span covers characters 4 to 17. ExclusiveExclusive
                // keeps text typed at either edge outside the link.
                spannableString.SetSpan(new AnonymousClickableSpan(m.Value)
                {
                    LinkColor = label.LinkColor.ToAndroid(),
                    ONClickAction = new Action<string>((string url) =>
                    {
                        // The URL is read when the link is tapped, and the element's current
                        // Command receives it.
                        Label.Command.Execute(url);
                    })
                }, m.Index, m.Index + m.Length, SpanTypes.ExclusiveExclusive);
            }
            // Without LinkMovementMethod the TextView does not route touches to the
            // ClickableSpans, so the links would not respond.
            this.Control.TextFormatted = spannableString;
            this.Control.MovementMethod = LinkMovementMethod.Instance;
        }
        /// <summary>
        /// Span that remembers its URL and an optional colour, and hands the URL to ONClickAction
        /// when clicked.
        /// </summary>
        private class AnonymousClickableSpan : ClickableSpan
        {
            public Android.Graphics.Color? LinkColor { get; set; }
            public Action<string> ONClickAction { get; set; }
            public string LinkUrl { get; private set; }
            public AnonymousClickableSpan(string url)
            {
                LinkUrl = url;
            }
            public override void OnClick(global::Android.Views.View widget)
            {
                ONClickAction?.Invoke(LinkUrl);
            }

            /// <summary>
            /// LinkColor is set on the paint before the base call, because the base ClickableSpan
            /// draws the text in ds.LinkColor and underlines it.
            /// </summary>
            public override void UpdateDrawState(TextPaint ds)
            {
                // Override color
                if (LinkColor.HasValue) ds.LinkColor = (int)LinkColor.Value;

                base.UpdateDrawState(ds);
            }
        }
    }
}
