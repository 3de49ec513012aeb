// Stand-in for the fragment host's teardown: a destroyed FragmentActivity destroys its fragments, so
// the dialogs of its dialog fragments close with it.
namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity
    {
        protected override void OnDestroy()
        {
            foreach (var fragment in SupportFragmentManager.Fragments)
            {
                (fragment as DialogFragment)?.Dialog?.Dismiss();
                SupportFragmentManager.Remove(fragment);
            }
            base.OnDestroy();
        }
    }
}
