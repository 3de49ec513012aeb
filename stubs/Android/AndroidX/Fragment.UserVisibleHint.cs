// Stand-in for a Fragment's visibility hint (a page on screen is visible to the user) and saving its
// state.
using Android.OS;

namespace AndroidX.Fragment.App
{
    public partial class Fragment
    {
        bool userVisibleHint = true;
        public virtual bool UserVisibleHint
        {
            get => userVisibleHint;
            set => userVisibleHint = value;
        }
        public virtual void OnSaveInstanceState(Bundle outState) { }
    }
}
