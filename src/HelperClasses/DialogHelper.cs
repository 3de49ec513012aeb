using System;
using Android.App;

namespace EventApp.HelperClasses
{
    public static class DialogHelper
    {
        /// <summary>Asks to retry a failed server call: the positive button calls back true, the negative false.</summary>
        public static void RetryOrCancel(Activity activity, string retryText, string cancelText, string message, Action<bool> callback, bool cancelable = true)
        {
            new AlertDialog.Builder(activity)
                .SetMessage(message)
                .SetCancelable(cancelable)
                .SetPositiveButton(retryText, (sender, e) => callback(true))
                .SetNegativeButton(cancelText, (sender, e) => callback(false))
                .Show();
        }

        /// <summary>Shows a message with one button that calls back true.</summary>
        public static void ShowSuccessMsg(Activity activity, string buttonText, string message, Action<bool> callback)
        {
            new AlertDialog.Builder(activity)
                .SetMessage(message)
                .SetCancelable(false)
                .SetPositiveButton(buttonText, (sender, e) => callback(true))
                .Show();
        }
    }
}
