// Stand-in for Android.App.Dialog and AlertDialog: shown dialogs are kept for the screen print, and the
// device console presses their buttons.
using System;
using Android.Content;
using Android.Views;

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { Context = context; Window = new Window(context as Activity ?? new Activity()); }
        public Context Context { get; }
        public Window Window { get; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public string TitleText { get; set; }
        public View ContentView { get; private set; }
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public virtual void Show()
        {
            if (!AndroidHost.UiThread.Instance.IsCurrent) { AndroidHost.UiThread.Instance.Post(_ => Show(), null); return; }
            IsShowing = true;
            if (!AndroidHost.Host.Dialogs.Contains(this)) AndroidHost.Host.Dialogs.Add(this);
        }
        public virtual void Dismiss()
        {
            if (!AndroidHost.UiThread.Instance.IsCurrent) { AndroidHost.UiThread.Instance.Post(_ => Dismiss(), null); return; }
            if (!IsShowing) return;
            IsShowing = false;
            AndroidHost.Host.Dialogs.Remove(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
        public void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
        /// <summary>
        /// Hide dismisses the dialog here and raises DismissEvent, while Android's Hide only hides
        /// the window so that the dialog can be shown again.
        /// </summary>
        public void Hide() => Dismiss();
        public void SetCancelable(bool b) => Cancelable = b;
        public void SetTitle(string title) => TitleText = title;
        public void SetContentView(View v) => ContentView = v;
        public virtual string Describe() => TitleText;
    }

    public partial class AlertDialog : Dialog
    {
        public const int ThemeHoloLight = 3;
        public string Message { get; set; }
        internal readonly string[] ButtonTexts = new string[3];
        internal readonly EventHandler<DialogClickEventArgs>[] Handlers = new EventHandler<DialogClickEventArgs>[3];

        protected AlertDialog(Context context) : base(context) { }

        /// <summary>Presses button 0 positive, 1 negative, 2 neutral, and dismisses the dialog; a click handler
        /// added to the button's view (GetButton) runs instead, as on Android.</summary>
        public bool Press(int which)
        {
            if (ButtonTexts[which] == null) return false;
            if (Buttons[which]?.HasClickHandler == true) return Buttons[which].PerformClick();
            // The dialog is dismissed here, and DismissEvent raised, before the button's handler
            // runs, while Android runs the handler first and then dismisses.
            Dismiss();
            Handlers[which]?.Invoke(this, new DialogClickEventArgs(which == 0 ? -1 : which == 1 ? -2 : -3));
            return true;
        }

        public void SetMessage(string m) => Message = m;
        /// <summary>
        /// Any value other than -1 or -2 sets the neutral button here, while Android throws for a
        /// button that does not exist.
        /// </summary>
        public void SetButton(int which, string text, EventHandler<DialogClickEventArgs> h) { var i = which == -1 ? 0 : which == -2 ? 1 : 2; ButtonTexts[i] = text; Handlers[i] = h; }

        public override string Describe()
        {
            var s = "dialog: " + (TitleText != null ? "\"" + TitleText + "\" " : "") + (Message != null ? "\"" + Message + "\"" : "");
            var names = new[] { "positive", "negative", "neutral" };
            for (int i = 0; i < 3; i++) if (ButtonTexts[i] != null) s += " [" + names[i] + ": " + ButtonTexts[i] + "]";
            return s;
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder(Context context, int theme) : this(context) { }
            public Builder SetTitle(string t) { dialog.TitleText = t; return this; }
            public Builder SetMessage(string m) { dialog.Message = m; return this; }
            public Builder SetCancelable(bool b) { dialog.SetCancelable(b); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> h) { dialog.ButtonTexts[0] = text; dialog.Handlers[0] = h; return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> h) { dialog.ButtonTexts[1] = text; dialog.Handlers[1] = h; return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> h) { dialog.ButtonTexts[2] = text; dialog.Handlers[2] = h; return this; }
            /// <summary>
            /// Each call returns the same dialog here, while Android's Builder creates a new dialog
            /// each time.
            /// </summary>
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }
}

namespace Android.Content
{
    public interface IDialogInterface { }
    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}
