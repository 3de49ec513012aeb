// Stand-in for Android.Widget: the basic views and layouts, with the state the screen print shows, and Toast.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public partial class Toast : Java.Lang.Object
    {
        public string Text { get; private set; }
        /// <summary>
        /// Context and length are ignored; Show records the text in the host's toast list instead
        /// of displaying it.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength length) => new Toast { Text = text };
        public void Show() => AndroidHost.Host.Toasts.Add(Text);
    }

    public partial class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        string text = "";
        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
        public virtual string Text
        {
            get => text;
            set { text = value ?? ""; TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(text)); }
        }
        public Java.Lang.ICharSequence TextFormatted { get => new Java.Lang.String(Text); set => Text = value?.ToString(); }
        public string Hint { get; set; }
        public Typeface Typeface { get; private set; }
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public float TextSize { get; set; } = 14;
        public GravityFlags Gravity { get; set; }
        public int MaxLines { get; set; } = int.MaxValue;
        public Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }

        /// <summary>
        /// A null typeface leaves Typeface null here; Android falls back to the default family in
        /// the given style.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf == null ? null : new Typeface(tf.Name, style); }
        public void SetTextColor(Color c) => CurrentTextColor = c;
        /// <summary>
        /// The unit is ignored and the number is kept as given; Android converts it to pixels,
        /// which TextSize then reports.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public void SetMaxLines(int n) => MaxLines = n;
        /// <summary>
        /// SetSingleLine and SetHintTextColor do nothing here.
        /// </summary>
        public void SetSingleLine(bool b) { }
        public void SetHintTextColor(Color c) { }

        public override string Describe() => "\"" + Shown(Text) + "\"" + (Typeface != null ? " font=" + Typeface : "");

        /// <summary>The text as printed: icon-font glyphs (private use area) as \uXXXX.</summary>
        static string Shown(string text)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var ch in text.Replace("\n", "\\n")) sb.Append(ch >= '\uE000' && ch <= '\uF8FF' ? "\\u" + ((int)ch).ToString("X4") : ch.ToString());
            return sb.ToString();
        }
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }
        bool isChecked;
        public virtual bool Checked
        {
            get => isChecked;
            set => isChecked = value;
        }
        public void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); base.PerformClick(); return true; }
        public override string Describe() => (Checked ? "[x] " : "[ ] ") + base.Describe();
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public Android.Text.InputTypes InputType { get; set; }
        public override string Describe() => "edit " + base.Describe() + (Hint != null && Text == "" ? " hint=\"" + Hint + "\"" : "");
    }

    public partial class ImageView : View
    {
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>What the image shows: a file, URL or drawable name.</summary>
        public string ImageSource { get; set; }
        public Drawable Drawable { get; private set; }
        public void SetImageBitmap(Bitmap b) { ImageSource = b?.Source; Drawable = b == null ? null : new BitmapDrawable(Resources, b); }
        public void SetImageResource(int resId) { ImageSource = AndroidHost.ResourceTable.Name(resId); Drawable = new Drawable { Source = ImageSource }; }
        public override string Describe() => "image=" + (ImageSource ?? "none");
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Orientation Orientation { get; set; }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
        }
    }
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public partial class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
        }
    }

    public partial class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Content.Res
{
    public partial class ColorStateList : Java.Lang.Object
    {
        /// <summary>
        /// States and colours are discarded here, so the list holds no colour.
        /// </summary>
        public ColorStateList(int[][] states, int[] colors) { }
        public static ColorStateList ValueOf(Android.Graphics.Color c) => new ColorStateList(new int[0][], new int[] { c });
    }
}

namespace Android.Text
{
    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text) { Text = text; }
        public System.Collections.Generic.IEnumerable<char> Text { get; }
    }
    public static class TextUtils
    {
        public enum TruncateAt { End, Marquee, Middle, Start }
    }
    [System.Flags] public enum InputTypes { ClassText = 1, ClassNumber = 2, ClassPhone = 3, TextVariationPassword = 128, TextFlagMultiLine = 131072, TextVariationEmailAddress = 32, TextFlagCapSentences = 16384 }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }
    public partial class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}
