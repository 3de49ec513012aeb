// Stand-in for Android.Views: View, ViewGroup, MotionEvent, Window, and Android.Util's DisplayMetrics,
// TypedValue and Log; views hold state and raise events when the device console or a test acts on them.
// Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum GravityFlags { Center = 17, CenterVertical = 16, CenterHorizontal = 1, Left = 3, Right = 5, Top = 48, Bottom = 80, Start = 8388611, End = 8388613, NoGravity = 0 }
    public enum SystemUiFlags { Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutStable = 256, LayoutHideNavigation = 512, LayoutFullscreen = 1024, ImmersiveSticky = 4096, Immersive = 2048, LightStatusBar = 8192 }
    [Flags] public enum WindowManagerFlags { Fullscreen = 1024, KeepScreenOn = 128, DrawsSystemBarBackgrounds = unchecked((int)0x80000000), TranslucentStatus = 0x4000000, ForceNotFullscreen = 2048, Secure = 8192, LayoutNoLimits = 512 }

    public interface IViewParent { }

    public partial class View : Java.Lang.Object
    {
        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public virtual ViewStates Visibility { get; set; } = ViewStates.Visible;
        public bool Enabled { get; set; } = true;
        public bool Focusable { get; set; }
        public float Elevation { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        /// <summary>
        /// Starts as match_parent by wrap_content here; on Android it is null until layout params
        /// are set or the view is added to a parent.
        /// </summary>
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        public Drawable Background { get; set; }
        public Color? BackgroundColor { get; private set; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.Instance;
        public virtual View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }

        public event EventHandler Click;
        IOnClickListener clickListener;
        IOnTouchListener touchListener;

        public void SetOnClickListener(IOnClickListener l) => clickListener = l;
        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;
        public virtual bool PerformClick()
        {
            if (clickListener == null && Click == null) return false;
            clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }
        public bool HasClickHandler => clickListener != null || Click != null;
        public bool DispatchTouchEvent(MotionEvent e)
        {
            // Only the touch listener sees the event; Android falls back to OnTouchEvent and, in a
            // group, routes the event to the children.
            if (touchListener != null) return touchListener.OnTouch(this, e);
            return false;
        }

        public virtual void SetBackgroundColor(Color color) { BackgroundColor = color; }
        public void SetBackgroundDrawable(Drawable d) { Background = d; }
        public void SetPadding(int l, int t, int r, int b) { }
        public virtual void RequestLayout() { }
        public virtual void Invalidate() { }
        public bool Post(Action a) { AndroidHost.UiThread.Instance.Post(_ => a(), null); return true; }

        public virtual T FindViewById<T>(int id) where T : View => Find(id) as T;
        internal virtual View Find(int id) => Id == id ? this : null;

        /// <summary>What the screen print shows of this view besides its id and type.</summary>
        public virtual string Describe() => null;
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    public partial class MotionEvent : Java.Lang.Object
    {
        /// <summary>
        /// Raw coordinates equal the view-local ones here, while Android's raw values are screen
        /// coordinates.
        /// </summary>
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; RawX = X = x; RawY = Y = y; }
        public MotionEventActions Action { get; }
        public float X { get; }
        public float Y { get; }
        public float RawX { get; }
        public float RawY { get; }
        public float GetX() => X;
        public float GetY() => Y;
    }

    public partial class ViewGroup : View, IViewParent
    {
        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int w, int h) : base(w, h) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int l, int t, int r, int b) { LeftMargin = l; TopMargin = t; RightMargin = r; BottomMargin = b; }
        }

        readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int ChildCount => children.Count;
        /// <summary>Whether the screen print lists the children (a spinner shows only its selection).</summary>
        public virtual bool PrintsChildren => true;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public IEnumerable<View> Children => children;
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            // A child that already has a parent is moved here; Android throws an
            // IllegalStateException instead.
            if (child.Parent is ViewGroup old) old.RemoveView(child);
            child.Parent = this;
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
        }
        public virtual void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
        public virtual void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }
        public void RemoveViewAt(int index) => RemoveView(children[index]);
        public int IndexOfChild(View child) => children.IndexOf(child);

        internal override View Find(int id)
        {
            if (Id == id) return this;
            foreach (var c in children.ToList())
            {
                var f = c.Find(id);
                if (f != null) return f;
            }
            return null;
        }
    }

    public partial class Window : Java.Lang.Object
    {
        readonly Android.App.Activity activity;
        public Window(Android.App.Activity activity) { this.activity = activity; }
        public WindowManagerFlags Flags { get; private set; }
        public Color StatusBarColor { get; private set; }
        /// <summary>
        /// Returns the content view itself, or a new empty group on each call, whereas Android's
        /// decor view is one window root that holds the content.
        /// </summary>
        public View DecorView => activity.ContentView ?? new DecorView(activity);
        public void AddFlags(WindowManagerFlags f) => Flags |= f;
        public void SetStatusBarColor(Color c) => StatusBarColor = c;
        public void SetGravity(GravityFlags g) { }
    }
    /// <summary>What Window.DecorView returns while no content view is set.</summary>
    internal sealed class DecorView : ViewGroup { public DecorView(Context c) : base(c) { } }
    public enum WindowFeatures { NoTitle = 1 }
}

namespace Android.Util
{
    public interface IAttributeSet { }
    public partial class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2.625f;
        public float ScaledDensity { get; set; } = 2.625f;
        public int DensityDpi { get; set; } = 420;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 2154;
        public float Xdpi { get; set; } = 420;
        public float Ydpi { get; set; } = 420;
    }
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3 }
    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics m) =>
            unit == ComplexUnitType.Dip ? value * m.Density : unit == ComplexUnitType.Sp ? value * m.ScaledDensity : value;
    }
    public static class Log
    {
        /// <summary>
        /// Writes to standard error rather than logcat, and returns 0 where Android returns the
        /// number of bytes written.
        /// </summary>
        public static int Error(string tag, string msg) { Console.Error.WriteLine("E/" + tag + ": " + msg); return 0; }
    }
}
