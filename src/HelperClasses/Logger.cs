/*
 * Writes messages to the Android error log under the tag "EventApp".
 */
using Android.Util;

namespace EventApp.HelperClasses
{
    public static class Logger
    {
        public static void PrintErrorMessage(string message)
        {
            Log.Error("EventApp", message);
        }
    }
}
