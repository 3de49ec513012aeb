// Stand-in for a view's content description (read out by accessibility services) and double values in
// a bundle.
namespace Android.Views
{
    public partial class View
    {
        public string ContentDescription { get; set; }
    }
}

namespace Android.OS
{
    public partial class Bundle
    {
        public void PutDouble(string key, double value) => Put(key, value);
    }
}
