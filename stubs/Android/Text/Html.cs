// Stand-in for Android.Text.Html and its spans: FromHtml turns markup into text with URLSpan links (line
// breaks and paragraphs kept, other tags dropped, entities decoded); a TextView set from it keeps the links
// (GetUrls), and a URLSpan opens its URL.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Android.Text.Style;

namespace Android.Text
{
    public enum FromHtmlOptions { ModeLegacy = 0 }

    public interface ISpanned : Java.Lang.ICharSequence { }

    public partial class SpannedString : Java.Lang.Object, ISpanned
    {
        static readonly ConditionalWeakTable<string, SpannedString> byText = new ConditionalWeakTable<string, SpannedString>();
        readonly string text;
        internal readonly List<URLSpan> Urls = new List<URLSpan>();
        internal SpannedString(string text) { this.text = text; byText.AddOrUpdate(text, this); }
        /// <summary>The spanned text whose ToString gave exactly this string, as a TextView set from it holds.</summary>
        internal static SpannedString Of(string text) => text != null && byText.TryGetValue(text, out var s) ? s : null;
        public override string ToString() => text;
    }

    public static partial class Html
    {
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var text = new StringBuilder();
            var links = new List<string>();
            string href = null;
            foreach (Match m in Regex.Matches(source ?? "", @"<(/?)(\w+)([^>]*)>|[^<]+|<"))
            {
                if (!m.Groups[2].Success)
                {
                    var chunk = Regex.Replace(System.Net.WebUtility.HtmlDecode(m.Value), @"\s+", " ");
                    if (text.Length == 0 || text[text.Length - 1] == '\n') chunk = chunk.TrimStart();
                    text.Append(chunk);
                    continue;
                }
                var closing = m.Groups[1].Value == "/";
                switch (m.Groups[2].Value.ToLowerInvariant())
                {
                    case "br": text.Append('\n'); break;
                    case "p": case "div": if (text.Length > 0 && text[text.Length - 1] != '\n') text.Append('\n'); break;
                    case "a":
                        if (!closing) href = Regex.Match(m.Groups[3].Value, "href\\s*=\\s*[\"']([^\"']*)[\"']").Groups[1].Value;
                        else if (href != null) { links.Add(System.Net.WebUtility.HtmlDecode(href)); href = null; }
                        break;
                }
            }
            var spanned = new SpannedString(text.ToString().TrimEnd('\n', ' '));
            spanned.Urls.AddRange(links.Select(l => new URLSpan(l)));
            return spanned;
        }
    }
}

namespace Android.Text.Style
{
    public partial class URLSpan : ClickableSpan
    {
        public URLSpan(string url) { URL = url; }
        public string URL { get; }
        public override void OnClick(Android.Views.View widget) =>
            widget.Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(URL)));
    }
}

namespace Android.Widget
{
    public partial class TextView
    {
        /// <summary>The links of the text, when it was set from spanned text.</summary>
        public URLSpan[] GetUrls() => Android.Text.SpannedString.Of(Text)?.Urls.ToArray() ?? new URLSpan[0];
    }
}
