// Stand-in for Intent as a Parcelable (an intent goes into another's extras, e.g. a chooser's initial
// intents) and for ActivityNotFoundException.
namespace Android.Content
{
    public partial class Intent : Android.OS.IParcelable { }

    public partial class ActivityNotFoundException : Java.Lang.Exception
    {
    }
}
