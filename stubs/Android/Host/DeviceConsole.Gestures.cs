// Stand-in for the device's gestures and settings that video screens react to, as device console
// commands: home, swipe, touch, rotate, pip, broadcast, video.
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Orientation = Android.Content.Res.Orientation;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public static partial class Host
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterGestureCommands()
        {
            // The user presses home: the activity may shrink into picture-in-picture, else it stops.
            Commands["home"] = a =>
            {
                var activity = Current;
                if (activity == null) return "no activity";
                activity.UserLeaveHint();
                UiThread.Instance.Post(_ =>
                {
                    if (activity.IsInPictureInPictureMode || activity.IsFinishing) return;
                    activity.Pause();
                    activity.Stop();
                }, null);
                return null;
            };
            // swipe ID up|down|left|right: a press, a move and a release 600 px apart on the view.
            Commands["swipe"] = a =>
            {
                var dir = a.ElementAtOrDefault(2);
                var (dx, dy) = dir == "down" ? (0, 600) : dir == "up" ? (0, -600) : dir == "left" ? (-600, 0) : dir == "right" ? (600, 0) : (0, 0);
                if (dx == 0 && dy == 0) return "usage: swipe ID up|down|left|right";
                return Act(new[] { a[0], a[1] }, v => Touch(v, dx, dy));
            };
            // touch ID: a press and a release in place, as a finger tap reaches a touch listener.
            Commands["touch"] = a => Act(a, v => Touch(v, 0, 0));
            Commands["rotate"] = a =>
            {
                var orientation = a.ElementAtOrDefault(1) == "landscape" ? Orientation.Landscape : a.ElementAtOrDefault(1) == "portrait" ? Orientation.Portrait : Orientation.Undefined;
                if (orientation == Orientation.Undefined) return "usage: rotate landscape|portrait";
                if (Current == null) return "no activity";
                var attr = Current.GetType().GetCustomAttribute<ActivityAttribute>();
                if (attr == null || (attr.ConfigurationChanges & ConfigChanges.Orientation) == 0) return Current.GetType().Name + " does not handle rotation itself";
                Rotate(orientation);
                Current.OnConfigurationChanged(Resources.Instance.Configuration);
                return null;
            };
            // pip allow|deny: the app's picture-in-picture setting; pip expand: back to full screen.
            Commands["pip"] = a =>
            {
                switch (a.ElementAtOrDefault(1))
                {
                    case "allow": PictureInPictureAllowed = true; return "picture-in-picture allowed";
                    case "deny": PictureInPictureAllowed = false; return "picture-in-picture not allowed";
                    case "expand": Current?.ExpandPictureInPicture(); return null;
                    default: return "usage: pip allow|deny|expand";
                }
            };
            Commands["broadcast"] = a =>
            {
                if (a.Length < 2) return "usage: broadcast ACTION";
                Application.Context.SendBroadcast(new Android.Content.Intent(a[1]));
                return null;
            };
            // video end: the videos on screen play to their end.
            Commands["video"] = a =>
            {
                if (a.ElementAtOrDefault(1) != "end") return "usage: video end";
                foreach (var v in Visible(Current?.ContentView).OfType<VideoView>().ToList()) v.End();
                return null;
            };
        }

        static string Touch(View v, int dx, int dy)
        {
            const float x = 540, y = 600;
            var handled = v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, x, y));
            if (dx != 0 || dy != 0) v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, x + dx / 2, y + dy / 2));
            v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, x + dx, y + dy));
            return handled ? null : "nothing happens on " + ResourceTable.Name(v.Id);
        }

        /// <summary>Turns the device: the configuration's orientation and the screen's width and height.</summary>
        public static void Rotate(Orientation orientation)
        {
            var res = Resources.Instance;
            var m = res.DisplayMetrics;
            if ((orientation == Orientation.Landscape) != (m.WidthPixels > m.HeightPixels))
                (m.WidthPixels, m.HeightPixels) = (m.HeightPixels, m.WidthPixels);
            res.Configuration.Orientation = orientation;
        }
    }
}
