// Stand-in for the Picasso image loader (Square.Picasso): records the source (or the placeholder, when a
// file source is missing) on the ImageView and calls the given success or failure action.
using System;
using Android.Content;
using Android.Widget;

namespace Square.Picasso
{
    public partial class Picasso : Java.Lang.Object
    {
        public partial class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Picasso Build() => new Picasso();
        }
        public static Picasso With(Context context) => new Picasso();
        public RequestCreator Load(string path) => new RequestCreator(path);
        public RequestCreator Load(Java.IO.File file) => new RequestCreator(file?.AbsolutePath);
        public void Invalidate(Java.IO.File file) { }
    }

    public partial class RequestCreator : Java.Lang.Object
    {
        readonly string source;
        string placeholder;
        public RequestCreator(string source) { this.source = source; }
        public RequestCreator Placeholder(int resId) { placeholder = AndroidHost.ResourceTable.Name(resId); return this; }
        public void Into(ImageView view) => Into(view, null, null);
        public void Into(ImageView view, Action onSuccess, Action onError)
        {
            var missing = string.IsNullOrEmpty(source) || (source.StartsWith("/") && !System.IO.File.Exists(source));
            view.ImageSource = missing ? (placeholder ?? "none") : source;
            if (missing) onError?.Invoke(); else onSuccess?.Invoke();
        }
    }
}
