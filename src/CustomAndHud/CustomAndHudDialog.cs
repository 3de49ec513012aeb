/*
 * Keeps at most one progress dialog open across the app. Show dismisses any current dialog before
 * creating and showing a new one titled with the status, and Dismiss closes the dialog and clears
 * the reference. Both run under one lock.
 */
using System;
using Android.App;
using Android.Content;

namespace EventApp.CustomAndHud
{
    /// <summary>The progress HUD: one dialog with a status text over the current screen.</summary>
    public class CustomAndHudDialog
    {
        public enum MaskType { None = 1, Clear, Black }

        public static CustomAndHudDialog Shared { get; } = new CustomAndHudDialog();
        readonly object gate = new object();
        Dialog dialog;

        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null, Action<Dialog> prepareDialogCallback = null, Action<Dialog> dialogShownCallback = null)
        {
            lock (gate)
            {
                dialog?.Dismiss();
                dialog = new Dialog(context);
                dialog.SetTitle("progress: " + (status ?? ""));
                // The user can cancel the dialog with back only when a cancel callback is
                // supplied.
                dialog.SetCancelable(cancelCallback != null);
                // The prepare callback runs before Show and the shown callback after it, so
                // changes meant for the dialog's first display belong in the former.
                prepareDialogCallback?.Invoke(dialog);
                dialog.Show();
                dialogShownCallback?.Invoke(dialog);
            }
        }

        public void Dismiss(Context context = null)
        {
            lock (gate)
            {
                dialog?.Dismiss();
                dialog = null;
            }
        }
    }
}
