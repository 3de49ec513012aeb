// Stand-in for the Picasso image loader (Square.Picasso): records the source on the ImageView; a file
// source that is missing calls the error callback.
using System;
using Android.Content;
using Android.Widget;

namespace Square.Picasso
{
    public interface ICallback { void OnSuccess(); void OnError(Java.Lang.Exception e); }

    public partial class Picasso : Java.Lang.Object
    {
        public partial class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Builder Downloader(Java.Lang.Object downloader) => this;
            public Picasso Build() => new Picasso();
        }
        public static Picasso With(Context context) => new Picasso();
        public static Picasso Get() => new Picasso();
        public RequestCreator Load(string path) => new RequestCreator(path);
        public RequestCreator Load(Java.IO.File file) => new RequestCreator(file?.AbsolutePath);
        public RequestCreator Load(int resId) => new RequestCreator(AndroidHost.ResourceTable.Name(resId));
        public void Invalidate(Java.IO.File file) { }
        public void Invalidate(string path) { }
    }

    public partial class RequestCreator : Java.Lang.Object
    {
        readonly string source;
        string placeholder, error;
        public RequestCreator(string source) { this.source = source; }
        public RequestCreator Placeholder(int resId) { placeholder = AndroidHost.ResourceTable.Name(resId); return this; }
        public RequestCreator Error(int resId) { error = AndroidHost.ResourceTable.Name(resId); return this; }
        public RequestCreator Fit() => this;
        public RequestCreator CenterCrop() => this;
        public RequestCreator CenterInside() => this;
        public RequestCreator Resize(int w, int h) => this;
        public RequestCreator NoFade() => this;
        public RequestCreator Transform(Java.Lang.Object t) => this;
        public RequestCreator MemoryPolicy(Java.Lang.Object p, params Java.Lang.Object[] more) => this;
        public void Into(ImageView view) => Into(view, null, null);
        public void Into(ImageView view, ICallback callback) => Into(view, callback == null ? null : callback.OnSuccess, callback == null ? null : () => callback.OnError(new Java.Lang.Exception("missing " + source)));
        public void Into(ImageView view, Action onSuccess, Action onError)
        {
            var missing = string.IsNullOrEmpty(source) || (source.StartsWith("/") && !System.IO.File.Exists(source));
            view.ImageSource = missing ? (error ?? placeholder ?? "none") : source;
            if (missing) onError?.Invoke(); else onSuccess?.Invoke();
        }
    }
}
