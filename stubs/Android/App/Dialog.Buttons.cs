// Stand-in for AlertDialog's buttons as views (a click handler added to one replaces the press-and-dismiss),
// the SetButton forms, and a custom title and content view.
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class AlertDialog
    {
        internal readonly Button[] Buttons = new Button[3];

        public void SetView(View view) => SetContentView(view);
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Positive, text, handler);
        public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Neutral, text, handler);

        /// <summary>The button of a shown dialog: -1 positive, -2 negative, -3 neutral.</summary>
        public Button GetButton(int whichButton)
        {
            var i = whichButton == -1 ? 0 : whichButton == -2 ? 1 : 2;
            if (ButtonTexts[i] == null) return null;
            return Buttons[i] ??= new Button(Context) { Text = ButtonTexts[i] };
        }

        public partial class Builder
        {
            public Builder SetCustomTitle(View view) { dialog.TitleText = (view as TextView)?.Text; return this; }
        }
    }
}

namespace Android.Content
{
    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }
}
