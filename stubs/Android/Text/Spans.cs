// Stand-in for Android.Text spans: SpannableString with its spans, UnderlineSpan, ClickableSpan, TextPaint.
using System.Collections.Generic;
using Android.Views;

namespace Android.Text
{
    public enum SpanTypes { ExcludeCharacters = 33 }

    public partial class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;
        public readonly List<Java.Lang.Object> Spans = new List<Java.Lang.Object>();
        public SpannableString(string text) { this.text = text ?? ""; }
        /// <summary>
        /// Keeps only the span object and drops start, end and flags, unlike Android, which records
        /// each span's range.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => Spans.Add(what);
        public override string ToString() => text;
    }

    public partial class TextPaint : Android.Graphics.Paint
    {
    }
}

namespace Android.Text.Style
{
    public abstract partial class CharacterStyle : Java.Lang.Object
    {
        public virtual void UpdateDrawState(TextPaint tp) { }
    }

    public partial class UnderlineSpan : CharacterStyle
    {
    }

    public abstract partial class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(View widget);
    }
}
