// Stand-in for finding a view by its tag, drawing a view onto a canvas (the canvas keeps what was drawn),
// accessibility announcements and the check box tint; the console's "tick LABEL" taps a check box made
// without an id.
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Views
{
    public partial class View
    {
        public View FindViewWithTag(Java.Lang.Object tag)
        {
            if (Equals(Tag, tag)) return this;
            if (this is ViewGroup group)
                foreach (var child in group.Children)
                    if (child.FindViewWithTag(tag) is View found) return found;
            return null;
        }

        public void Draw(Canvas canvas) => canvas.Drawn.Add(this);
        public void AnnounceForAccessibility(string text) { }
    }
}

namespace Android.Graphics
{
    public partial class Canvas
    {
        /// <summary>The views drawn onto this canvas.</summary>
        public readonly List<Android.Views.View> Drawn = new List<Android.Views.View>();
    }
}

namespace Android.Widget
{
    public partial class CompoundButton
    {
        public Android.Content.Res.ColorStateList ButtonTintList { get; set; }
    }
}

namespace AndroidHost
{
    public static partial class Host
    {
        /// <summary>"tick LABEL": taps the visible check box with that text, for check boxes made in code without an id.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterTickCommand()
        {
            Commands["tick"] = a =>
            {
                var label = string.Join(" ", System.Linq.Enumerable.Skip(a, 1));
                foreach (var view in Visible(TopDialog?.ContentView ?? Current?.ContentView))
                    if (view is Android.Widget.CompoundButton box && box.Text == label) return Do(() => box.PerformClick());
                return "no check box " + label;
            };
        }
    }
}
