// Stand-in for AndroidX ViewPager with PagerAdapter and FragmentStatePagerAdapter:
// the current page's fragment view is the pager's one child, and the page listeners hear it settle
// (OnPageScrolled with offset 0); the console's "page ID N" swipes to page N.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public partial class ViewPager : ViewGroup
    {
        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        PagerAdapter adapter;
        int current;

        public PagerAdapter Adapter
        {
            get => adapter;
            set { adapter = value; current = 0; ShowPage(); }
        }
        public int CurrentItem { get => current; set => SetCurrentItem(value, false); }

        /// <summary>
        /// smoothScroll is ignored in this stub: the page switches at once, where Android's
        /// ViewPager animates the scroll and reports scroll states.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null) { current = item; return; }
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            var changed = item != current || ChildCount == 0;
            current = item;
            ShowPage();
            if (!changed) return;
            foreach (var l in listeners.ToArray()) l.OnPageSelected(item);
        }
        public void AddOnPageChangeListener(IOnPageChangeListener l) => listeners.Add(l);

        internal void ShowPage()
        {
            // Only the current page stays a child here, unlike Android, which keeps neighbouring
            // pages attached too.
            foreach (var child in new List<View>(Children)) RemoveView(child);
            if (adapter == null || adapter.Count == 0) return;
            var page = adapter.InstantiateItem(this, current);
            if (page is AndroidX.Fragment.App.Fragment f) page = f.View;
            if (page is View v) { if (v.Parent == null) AddView(v); }
            foreach (var l in listeners.ToArray()) l.OnPageScrolled(current, 0, 0);
        }

        public override string Describe() => adapter == null ? null : "page " + (current + 1) + " of " + adapter.Count;
    }

    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        /// <summary>
        /// This stub returns null when it is not overridden, while Android's PagerAdapter throws.
        /// </summary>
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;
    }
}

namespace AndroidX.Fragment.App
{
    public abstract partial class FragmentStatePagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        readonly FragmentManager manager;
        Fragment shown;
        int shownPosition = -1;
        protected FragmentStatePagerAdapter(FragmentManager fm) { manager = fm; }
        public abstract Fragment GetItem(int position);

        /// <summary>As on Android, gives the page's fragment, created through GetItem unless that page is already shown.</summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (shown != null && shownPosition == position) return shown;
            // The previous fragment is removed at once and its state is not saved, unlike Android,
            // which keeps neighbouring pages and saves the state of the pages it removes.
            if (shown != null) manager.Remove(shown);
            shown = GetItem(position);
            shownPosition = position;
            manager.Added.Add((shown, container.Id));
            shown.Attach(AndroidHost.Host.Current, container);
            return shown;
        }
    }
}
