// Stand-in for AndroidX fragments: Fragment, FragmentManager with transactions (committed on the UI
// thread, running the lifecycle), DialogFragment and AppCompatDialogFragment.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public partial class Fragment : Java.Lang.Object
    {
        public Android.App.Activity Activity { get; internal set; }
        public Context Context => Activity;
        public View View { get; internal set; }
        public string Tag { get; internal set; }
        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;
        public FragmentManager FragmentManager => (Activity as FragmentActivity)?.SupportFragmentManager;
        internal bool removed;

        public string GetString(int id) => Resources.GetString(id);

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public void RequestPermissions(string[] permissions, int requestCode) => Activity.RequestPermissions(permissions, requestCode);

        /// <summary>Runs the lifecycle up to resumed and returns the fragment's view.</summary>
        internal View Attach(Android.App.Activity activity, ViewGroup container)
        {
            Activity = activity;
            removed = false;
            OnAttach(activity);
            OnCreate(null);
            BeforeCreateView();
            View = OnCreateView(LayoutInflater.From(activity), container, null);
            if (View != null) OnViewCreated(View, null);
            OnActivityCreated(null);
            OnStart();
            OnResume();
            return View;
        }

        internal virtual void BeforeCreateView() { }

        internal void Detach()
        {
            OnPause();
            OnStop();
            OnDestroyView();
            OnDestroy();
            OnDetach();
            removed = true;
        }
    }

    public partial class FragmentManager : Java.Lang.Object
    {
        readonly Android.App.Activity activity;
        internal readonly List<(Fragment fragment, int container)> Added = new List<(Fragment, int)>();
        public FragmentManager(Android.App.Activity activity) { this.activity = activity; }
        public IList<Fragment> Fragments => Added.Select(a => a.fragment).ToList();
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => Added.Select(a => a.fragment).LastOrDefault(f => f.Tag == tag);

        internal void Add(int containerId, Fragment fragment, string tag)
        {
            fragment.Tag = tag;
            var container = containerId == 0 ? null : activity.FindViewById<ViewGroup>(containerId);
            Added.Add((fragment, containerId));
            var view = fragment.Attach(activity, container);
            if (fragment is DialogFragment dialog && containerId == 0) dialog.CreateDialogFor(view);
            else if (container != null && view != null) container.AddView(view);
        }

        internal void Remove(Fragment fragment)
        {
            var entry = Added.FirstOrDefault(a => a.fragment == fragment);
            if (entry.fragment == null) return;
            Added.Remove(entry);
            if (fragment.View?.Parent is ViewGroup parent) parent.RemoveView(fragment.View);
            fragment.Detach();
        }

        internal void Replace(int containerId, Fragment fragment, string tag)
        {
            foreach (var old in Added.Where(a => a.container == containerId).ToList()) Remove(old.fragment);
            Add(containerId, fragment, tag);
        }
    }

    public partial class FragmentTransaction : Java.Lang.Object
    {
        public const int TransitFragmentFade = 4099;
        readonly FragmentManager manager;
        readonly List<Action> steps = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }
        internal FragmentManager Manager => manager;

        public FragmentTransaction Add(int containerId, Fragment fragment, string tag) { steps.Add(() => manager.Add(containerId, fragment, tag)); return this; }
        public FragmentTransaction Replace(int containerId, Fragment fragment) => Replace(containerId, fragment, null);
        public FragmentTransaction Replace(int containerId, Fragment fragment, string tag) { steps.Add(() => manager.Replace(containerId, fragment, tag)); return this; }
        /// <summary>
        /// Ignores the transit in this stub, unlike AndroidX, which animates the transaction's
        /// changes with it.
        /// </summary>
        public FragmentTransaction SetTransition(int transit) => this;
        /// <summary>
        /// Always gives 0 in this stub, unlike AndroidX, which gives a negative number unless the
        /// transaction was added to the back stack.
        /// </summary>
        public int Commit() { AndroidHost.UiThread.Instance.Post(_ => Run(), null); return 0; }
        void Run() { foreach (var s in steps) s(); }
    }

    public partial class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        FragmentManager manager;
        public FragmentManager SupportFragmentManager => manager ??= new FragmentManager(this);
    }

    public partial class DialogFragment : Fragment
    {
        public const int StyleNoFrame = 2;
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public virtual void OnDismiss(IDialogInterface dialog) { }
        public virtual void OnCancel(IDialogInterface dialog) { }
        /// <summary>
        /// Ignores style and theme in this stub, unlike AndroidX, which uses them for the dialog it
        /// creates.
        /// </summary>
        public void SetStyle(int style, int theme) { }

        public void Show(FragmentManager manager, string tag)
        {
            Show(manager.BeginTransaction(), tag);
        }

        public int Show(FragmentTransaction transaction, string tag)
        {
            AndroidHost.UiThread.Instance.Post(_ => Open(transaction.Manager, tag), null);
            return 0;
        }

        void Open(FragmentManager manager, string tag)
        {
            manager.Add(0, this, tag);
        }

        internal override void BeforeCreateView()
        {
            Dialog = OnCreateDialog(null);
        }

        internal void CreateDialogFor(View view)
        {
            Dialog.SetCancelable(Cancelable);
            if (view != null) Dialog.SetContentView(view);
            Dialog.DismissEvent += (s, e) => OnDismiss(Dialog);
            Dialog.CancelEvent += (s, e) => OnCancel(Dialog);
            Dialog.Show();
        }

        public virtual void Dismiss()
        {
            Dialog?.Dismiss();
            FragmentManager?.Remove(this);
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatDialogFragment : AndroidX.Fragment.App.DialogFragment { }
}
