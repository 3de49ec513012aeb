/*
 * A span that colours its text with the colour passed in; tapping it does nothing, because OnClick
 * is empty.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;

namespace EventApp.HelperClasses
{
    /// <summary>A link span drawn in the given colour.</summary>
    public class CustomClickableSpan : ClickableSpan
    {
        readonly Color color;

        public CustomClickableSpan(Color color)
        {
            this.color = color;
        }

        public override void OnClick(View widget)
        {
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            // The base method isn't called, so the usual link underline isn't applied.
            ds.Color = color;
        }
    }
}
