// Stand-in for Google Material tabs (TabLayout, TabItem): the layout's TabItems become tabs, a tab is
// selected with the listeners told; the console's "tab ID N" selects tab N.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Tabs;

namespace Google.Android.Material.Tabs
{
    /// <summary>Only carries its text into the TabLayout, which does not keep it as a view.</summary>
    public partial class TabItem : TextView
    {
        public TabItem(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class TabLayout : ViewGroup
    {
        public interface IOnTabSelectedListener
        {
            void OnTabSelected(Tab tab);
            void OnTabUnselected(Tab tab);
            void OnTabReselected(Tab tab);
        }

        public partial class Tab : Java.Lang.Object
        {
            internal TabLayout Parent;
            internal TextView TextView;
            /// <summary>The tab's view: a LinearLayout holding the tab's text.</summary>
            public LinearLayout View { get; internal set; }
            public int Position => Parent.tabs.IndexOf(this);
            public Tab SetText(string text) { TextView.Text = text; return this; }
            public void Select() => Parent.SelectTab(this);
        }

        readonly List<Tab> tabs = new List<Tab>();
        readonly List<IOnTabSelectedListener> listeners = new List<IOnTabSelectedListener>();
        Tab selected;

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int SelectedTabPosition => selected?.Position ?? -1;
        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;
        public void AddOnTabSelectedListener(IOnTabSelectedListener listener) => listeners.Add(listener);
        public void SetSelectedTabIndicatorColor(int color) { }
        public void SetTabTextColors(int normalColor, int selectedColor) { }

        /// <summary>A TabItem from the layout becomes a tab; the first tab is selected.</summary>
        public override void AddView(View child)
        {
            if (!(child is TabItem item)) { base.AddView(child); return; }
            var tab = new Tab { Parent = this, View = new LinearLayout(Context), TextView = new TextView(Context) { Text = item.Text } };
            tab.View.AddView(tab.TextView);
            tabs.Add(tab);
            base.AddView(tab.View);
            if (selected == null) SelectTab(tab);
        }

        void SelectTab(Tab tab)
        {
            var old = selected;
            if (old == tab) { foreach (var l in listeners.ToList()) l.OnTabReselected(tab); return; }
            selected = tab;
            if (old != null) foreach (var l in listeners.ToList()) l.OnTabUnselected(old);
            foreach (var l in listeners.ToList()) l.OnTabSelected(tab);
        }

        public override string Describe() => "selected tab " + SelectedTabPosition;
    }
}

namespace AndroidHost
{
    public static partial class Host
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterTabCommand()
        {
            Commands["tab"] = a => Act(new[] { a[0], a.ElementAtOrDefault(1) }, v =>
                v is TabLayout t && int.TryParse(a.ElementAtOrDefault(2), out var n) && t.GetTabAt(n) != null ? Do(t.GetTabAt(n).Select) : "no tab " + a.ElementAtOrDefault(2) + " on " + a.ElementAtOrDefault(1));
        }
    }
}
