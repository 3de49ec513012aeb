// Stand-in for Android.Views: View, ViewGroup, LayoutInflater, Window; views hold state and raise events
// when the device console or a test acts on them. Nothing is rendered.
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
    public interface IMenuItem { int ItemId { get; } }

    public partial class View : Java.Lang.Object
    {
        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
        public partial class MeasureSpec { public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size; }

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public virtual ViewStates Visibility { get; set; } = ViewStates.Visible;
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; } = true;
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool Focusable { get; set; }
        public float Alpha { get; set; } = 1f;
        public float Rotation { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float Elevation { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        public int Left { get; set; }
        public int Top { get; set; }
        public int Bottom => Top + Height;
        public int Right => Left + Width;
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        public Drawable Background { get; set; }
        public Color? BackgroundColor { get; private set; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.Instance;
        public virtual View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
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
        public bool PerformLongClick() { LongClick?.Invoke(this, new LongClickEventArgs(true)); return true; }
        public bool DispatchTouch(MotionEvent e)
        {
            if (touchListener != null) return touchListener.OnTouch(this, e);
            var args = new TouchEventArgs(true, e);
            Touch?.Invoke(this, args);
            return Touch != null;
        }

        public virtual void SetBackgroundColor(Color color) { BackgroundColor = color; }
        public void SetBackgroundResource(int resId) { Background = new Drawable { Source = AndroidHost.ResourceTable.Name(resId) }; }
        public void SetBackgroundDrawable(Drawable d) { Background = d; }
        public void SetPadding(int l, int t, int r, int b) { }
        public void SetMinimumHeight(int h) { }
        public virtual void RequestLayout() { }
        public virtual void Invalidate() { }
        public void RequestFocus() { }
        public void ClearFocus() { }
        public void Measure(int w, int h) { }
        public bool Post(Action a) { AndroidHost.UiThread.Instance.Post(_ => a(), null); return true; }
        public bool PostDelayed(Action a, long ms) => Post(a);
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public void StartAnimation(Android.Views.Animations.Animation a) { }
        public void ClearAnimation() { }
        public void SetLayerType(LayerType type, Paint paint) { }
        public void GetLocationOnScreen(int[] loc) { }
        public bool IsShown => Visibility == ViewStates.Visible;

        public virtual T FindViewById<T>(int id) where T : View => Find(id) as T;
        public View FindViewById(int id) => Find(id);
        internal virtual View Find(int id) => Id == id ? this : null;

        /// <summary>What the screen print shows of this view besides its id and type.</summary>
        public virtual string Describe() => null;
    }

    public enum LayerType { None, Software, Hardware }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

    public partial class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
    public partial class TouchEventArgs : EventArgs { public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; } public bool Handled { get; set; } public MotionEvent Event { get; } }
    public partial class FocusChangeEventArgs : EventArgs { public bool HasFocus { get; set; } }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    public partial class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; ActionMasked = action; RawX = X = x; RawY = Y = y; }
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked { get; }
        public float X { get; }
        public float Y { get; }
        public float RawX { get; }
        public float RawY { get; }
        public float GetX() => X;
        public float GetY() => Y;
    }

    public partial class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        public ViewPropertyAnimator(View v) { view = v; }
        public ViewPropertyAnimator Alpha(float a) { view.Alpha = a; return this; }
        public ViewPropertyAnimator TranslationY(float y) { view.TranslationY = y; return this; }
        public ViewPropertyAnimator TranslationX(float x) { view.TranslationX = x; return this; }
        public ViewPropertyAnimator Rotation(float r) { view.Rotation = r; return this; }
        public ViewPropertyAnimator SetDuration(long ms) => this;
        public ViewPropertyAnimator SetStartDelay(long ms) => this;
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable r) { view.Post(r.Run); return this; }
        public void Start() { }
    }

    public partial class ViewGroup : View, IViewParent
    {
        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int w, int h) : base(w, h) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int l, int t, int r, int b) { LeftMargin = l; TopMargin = t; RightMargin = r; BottomMargin = b; }
        }

        readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }

        public int ChildCount => children.Count;
        /// <summary>Whether the screen print lists the children (a spinner shows only its selection).</summary>
        public virtual bool PrintsChildren => true;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public IEnumerable<View> Children => children;
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            if (child.Parent is ViewGroup old) old.RemoveView(child);
            child.Parent = this;
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
        }
        public virtual void AddView(View child, LayoutParams lp) { child.LayoutParameters = lp; AddView(child); }
        public virtual void AddView(View child, int w, int h) => AddView(child);
        public virtual void AddView(View child, int index, LayoutParams lp) { child.LayoutParameters = lp; AddView(child, index); }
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
        public View DecorView => activity.ContentView ?? new FrameLayoutHolder(activity);
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public void AddFlags(WindowManagerFlags f) => Flags |= f;
        public void ClearFlags(WindowManagerFlags f) => Flags &= ~f;
        public void SetFlags(WindowManagerFlags f, WindowManagerFlags mask) => Flags = (Flags & ~mask) | f;
        public void SetStatusBarColor(Color c) => StatusBarColor = c;
        public void SetNavigationBarColor(Color c) { }
        public void SetSoftInputMode(SoftInput mode) { }
        public void SetLayout(int w, int h) { }
        public void SetBackgroundDrawable(Drawable d) { }
        public void SetGravity(GravityFlags g) { }
        public void RequestFeature(WindowFeatures f) { }
        sealed class FrameLayoutHolder : ViewGroup { public FrameLayoutHolder(Context c) : base(c) { } }
    }
    public enum SoftInput { AdjustResize = 16, AdjustPan = 32, StateHidden = 2, StateAlwaysHidden = 3 }
    public enum WindowFeatures { NoTitle = 1 }
    public partial class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(-1, -1) { }
        public GravityFlags Gravity { get; set; }
        public float DimAmount { get; set; }
        public int WindowAnimations { get; set; }
    }
}

namespace Android.Views.Animations
{
    public partial class Animation : Java.Lang.Object { public long Duration { get; set; } }
    public static class AnimationUtils { public static Animation LoadAnimation(Android.Content.Context c, int id) => new Animation(); }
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
        public static int Error(string tag, string msg) { Console.Error.WriteLine("E/" + tag + ": " + msg); return 0; }
        public static int Debug(string tag, string msg) { Console.Error.WriteLine("D/" + tag + ": " + msg); return 0; }
        public static int Info(string tag, string msg) { Console.Error.WriteLine("I/" + tag + ": " + msg); return 0; }
        public static int Warn(string tag, string msg) { Console.Error.WriteLine("W/" + tag + ": " + msg); return 0; }
    }
}
