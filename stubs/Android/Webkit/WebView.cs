// Stand-in for Android.Webkit: WebView with its settings, its history and the client callbacks (pages
// are neither fetched nor drawn); the console's "link ID URL" follows a link on the page.
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public enum MixedContentHandling { AlwaysAllow = 0, NeverAllow = 1, CompatibilityMode = 2 }

    public interface IValueCallback { void OnReceiveValue(Java.Lang.Object value); }

    public interface IWebResourceRequest { Android.Net.Uri Url { get; } }

    public partial class WebSettings : Java.Lang.Object
    {
        public enum PluginState { On = 0, OnDemand = 1, Off = 2 }
        PluginState pluginState = PluginState.Off;
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool AllowFileAccess { get; set; }
        public MixedContentHandling MixedContentMode { get; set; } = MixedContentHandling.NeverAllow;
        /// <summary>
        /// Fixed true with no setter here; Android reports the value set through setSupportZoom.
        /// </summary>
        public bool SupportZoom() => true;
        public void SetAppCacheEnabled(bool enabled) { }
        public void SetPluginState(PluginState state) => pluginState = state;
        public PluginState GetPluginState() => pluginState;
    }

    public partial class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }

    public partial class WebChromeClient : Java.Lang.Object
    {
        public abstract partial class FileChooserParams : Java.Lang.Object
        {
            public abstract Intent CreateIntent();
        }
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;
    }

    public partial class WebView : ViewGroup
    {
        readonly List<string> history = new List<string>();
        int index = -1;
        WebViewClient client;
        WebChromeClient chromeClient;

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url => index >= 0 ? history[index] : null;
        /// <summary>
        /// ZoomIn and ZoomOut always report success and change nothing here; Android returns false
        /// when the zoom limit is reached.
        /// </summary>
        public bool ZoomIn() => true;
        public bool ZoomOut() => true;
        public void SetWebViewClient(WebViewClient c) => client = c;
        public void SetWebChromeClient(WebChromeClient c) => chromeClient = c;

        /// <summary>Starts loading a page; the client hears it start and finish on the UI thread. A "javascript:" URL
        /// runs in the current page and is not a navigation.</summary>
        public void LoadUrl(string url)
        {
            // A javascript: URL is dropped here without being run; Android evaluates it in the
            // current page.
            if (url.StartsWith("javascript:")) return;
            history.RemoveRange(index + 1, history.Count - index - 1);
            history.Add(url);
            index++;
            Load();
        }
        public bool CanGoBack() => index > 0;
        public bool CanGoForward() => index < history.Count - 1;
        public void GoBack() { if (CanGoBack()) { index--; Load(); } }
        public void GoForward() { if (CanGoForward()) { index++; Load(); } }
        public void Reload() { if (index >= 0) Load(); }
        /// <summary>
        /// Does nothing here, since each load completes at once through the posted callbacks.
        /// </summary>
        public void StopLoading() { }

        /// <summary>The user taps a link to url on the page: the client may take it over, else the view loads it.</summary>
        public void FollowLink(string url)
        {
            if (client != null && client.ShouldOverrideUrlLoading(this, new Request(Android.Net.Uri.Parse(url)))) return;
            LoadUrl(url);
        }

        void Load()
        {
            var url = Url;
            AndroidHost.UiThread.Instance.Post(_ =>
            {
                // The favicon is always null here.
                client?.OnPageStarted(this, url, null);
                client?.OnPageFinished(this, url);
            }, null);
        }

        public override string Describe() => "url=" + (Url ?? "none") + (CanGoBack() ? " <" : "") + (CanGoForward() ? " >" : "");

        sealed class Request : Java.Lang.Object, IWebResourceRequest
        {
            public Request(Android.Net.Uri url) { Url = url; }
            public Android.Net.Uri Url { get; }
        }
    }
}
