using Android.Content;
using Android.Webkit;

namespace EventApp
{
    /// <summary>
    /// Lets a page in the information web view pick files. The camera and storage are asked for
    /// first; the fragment goes on with PerformWebOpertation once they are granted.
    /// </summary>
    public class MyWebChromeClient : WebChromeClient
    {
        public const int PERMISSION_REQUEST = 1001;
        private readonly Context context;
        private readonly AndroidX.Fragment.App.Fragment fragment;
        public WebView _webView;
        public IValueCallback _filePathCallback;
        public FileChooserParams _fileChooserParams;

        public MyWebChromeClient(Context context, AndroidX.Fragment.App.Fragment fragment)
        {
            this.context = context;
            this.fragment = fragment;
        }

        public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            _webView = webView;
            _filePathCallback = filePathCallback;
            _fileChooserParams = fileChooserParams;
            fragment.RequestPermissions(new[] { Android.Manifest.Permission.Camera, Android.Manifest.Permission.ReadExternalStorage }, PERMISSION_REQUEST);
            return true;
        }

        /// <summary>
        /// Hands the page's file request to a picker app. No result comes back to the page, so its
        /// callback is answered at once and the page may ask again.
        /// </summary>
        public void PerformWebOpertation(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            context.StartActivity(Intent.CreateChooser(fileChooserParams.CreateIntent(), "Choose a file"));
            filePathCallback?.OnReceiveValue(null);
            _filePathCallback = null;
        }
    }
}
