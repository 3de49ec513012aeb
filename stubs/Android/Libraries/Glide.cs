// Stand-in for the Glide image loader (Bumptech.Glide): records the source on the ImageView; a file
// source that is missing shows the placeholder image.
using Android.Content;
using Android.Widget;

namespace Bumptech.Glide
{
    public partial class Glide : Java.Lang.Object
    {
        public static RequestManager With(Context context) => new RequestManager();
        public static RequestManager With(AndroidX.Fragment.App.Fragment fragment) => new RequestManager();
    }

    public partial class RequestManager : Java.Lang.Object
    {
        public RequestBuilder Load(string source) => new RequestBuilder(source);
        public RequestBuilder Load(int resId) => new RequestBuilder(AndroidHost.ResourceTable.Name(resId));
    }

    public partial class RequestBuilder : Java.Lang.Object
    {
        readonly string source;
        string placeholder;
        public RequestBuilder(string source) { this.source = source; }
        public RequestBuilder Placeholder(int resId) { placeholder = AndroidHost.ResourceTable.Name(resId); return this; }
        public void Into(ImageView view)
        {
            var missing = string.IsNullOrEmpty(source) || (source.StartsWith("/") && !System.IO.File.Exists(source));
            // Set at once on the calling thread; Glide itself loads in the background and sets the
            // image later.
            view.ImageSource = missing ? (placeholder ?? "none") : source;
        }
    }
}
