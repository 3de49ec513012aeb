// Stand-in for AndroidX.Core.Content.Resources.ResourcesCompat: a drawable is known by its resource name.
using Android.Graphics.Drawables;

namespace AndroidX.Core.Content.Resources
{
    public static partial class ResourcesCompat
    {
        public static Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) =>
            new Drawable { Source = AndroidHost.ResourceTable.Name(id) };
    }
}
