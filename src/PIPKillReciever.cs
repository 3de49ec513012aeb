using Android.App;
using Android.Content;

namespace EventApp
{
    /// <summary>Closes the picture-in-picture player that registered it when another part of the app
    /// broadcasts "com.renledexevent.killpip".</summary>
    public class PIPKillReciever : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == "com.renledexevent.killpip" && context is Activity activity)
            {
                activity.Finish();
            }
        }
    }
}
