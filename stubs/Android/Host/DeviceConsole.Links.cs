// Stand-in for the device's screen and touch on pages with links: "link ID URL" taps the link to URL in a
// text view or follows it in a web view; the screen print lists the links of the texts on screen and, for
// an activity whose screen lies outside the app's code, the intent it was opened with.
using System.Collections.Generic;
using System.Linq;
using Android.Webkit;
using Android.Widget;

namespace AndroidHost
{
    public static partial class Host
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterLinkCommand()
        {
            Commands["link"] = a =>
            {
                var url = a.ElementAtOrDefault(2);
                if (url == null) return "usage: link ID URL";
                return Act(new[] { a[0], a[1] }, v =>
                    v is WebView web ? Do(() => web.FollowLink(url))
                    : v is TextView text ? (text.GetUrls().FirstOrDefault(u => u.URL == url) is Android.Text.Style.URLSpan span ? Do(() => span.OnClick(text)) : "no link " + url + " in " + a[1])
                    : "no links in " + a[1]);
            };
            ScreenExtras.Add(Links);
        }

        static IEnumerable<string> Links()
        {
            if (Current != null && Current.ContentView == null) yield return "opened with: " + Current.Intent;
            foreach (var text in Visible(TopDialog?.ContentView ?? Current?.ContentView).OfType<TextView>())
            {
                var urls = text.GetUrls();
                if (urls.Length > 0) yield return "links in " + (ResourceTable.Name(text.Id) ?? "text") + ": " + string.Join(", ", urls.Select(u => u.URL));
            }
        }
    }
}
