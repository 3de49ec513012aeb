// Stand-in for Android picture-in-picture: PictureInPictureParams with its Rational aspect ratio, the
// activity's mode and its changes, the launch attributes a picture-in-picture activity declares, and
// AppOpsManager with the device setting that allows or forbids the mode for the app (console: pip).
using System;
using System.Linq;
using System.Reflection;
using Android.Content.Res;
using Android.Util;

namespace Android.Util
{
    public partial class Rational : Java.Lang.Object
    {
        public Rational(int numerator, int denominator) { Numerator = numerator; Denominator = denominator; }
        public int Numerator { get; }
        public int Denominator { get; }
    }
}

namespace Android.App
{
    public partial class PictureInPictureParams : Java.Lang.Object
    {
        public Rational AspectRatio { get; private set; }

        public partial class Builder : Java.Lang.Object
        {
            Rational aspectRatio;
            public Builder SetAspectRatio(Rational ratio) { aspectRatio = ratio; return this; }
            public PictureInPictureParams Build() => new PictureInPictureParams { AspectRatio = aspectRatio };
        }
    }

    public enum AppOpsManagerMode { Allowed = 0, Ignored = 1, Errored = 2, Default = 3 }

    public partial class AppOpsManager : Java.Lang.Object
    {
        public const string OpstrPictureInPicture = "android:picture_in_picture";

        /// <summary>The app's mode for an operation; picture-in-picture follows the device setting.</summary>
        public AppOpsManagerMode CheckOpNoThrow(string op, int uid, string packageName) =>
            op == OpstrPictureInPicture ? (AndroidHost.Host.PictureInPictureAllowed ? AppOpsManagerMode.Allowed : AppOpsManagerMode.Ignored) : AppOpsManagerMode.Default;
    }

    public sealed partial class ActivityAttribute
    {
        public string TaskAffinity { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public bool AutoRemoveFromRecents { get; set; }
        public bool AllowTaskReparenting { get; set; }
        public Type ParentActivity { get; set; }
    }

    public partial class Activity
    {
        public bool IsInPictureInPictureMode { get; private set; }

        protected virtual void OnUserLeaveHint() { }
        public virtual void OnPictureInPictureModeChanged(bool isInPictureInPictureMode, Configuration newConfig) { }

        /// <summary>Shrinks the activity into the floating window: false when the app may not use the mode.</summary>
        public bool EnterPictureInPictureMode(PictureInPictureParams @params)
        {
            if (GetType().GetCustomAttribute<ActivityAttribute>()?.SupportsPictureInPicture != true)
                throw new InvalidOperationException("the activity does not support picture-in-picture");
            if (!AndroidHost.Host.PictureInPictureAllowed) return false;
            if (IsInPictureInPictureMode) return true;
            IsInPictureInPictureMode = true;
            AndroidHost.UiThread.Instance.Post(_ => { OnPictureInPictureModeChanged(true, Resources.Configuration); Pause(); }, null);
            return true;
        }

        /// <summary>The user leaves the app (home).</summary>
        internal void UserLeaveHint() => OnUserLeaveHint();

        /// <summary>The user expands the floating window back to full screen.</summary>
        internal void ExpandPictureInPicture()
        {
            if (!IsInPictureInPictureMode) return;
            IsInPictureInPictureMode = false;
            OnPictureInPictureModeChanged(false, Resources.Configuration);
            Resume();
        }
    }
}

namespace Android.OS
{
    public partial class Process : Java.Lang.Object
    {
        /// <summary>The app's user id on the device.</summary>
        public static int MyUid() => 10123;
    }
}

namespace AndroidHost
{
    public static partial class Host
    {
        /// <summary>Device setting: whether the app may use picture-in-picture (app settings).</summary>
        public static bool PictureInPictureAllowed { get; set; } = true;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterPictureInPicture()
        {
            SystemServices[Android.Content.Context.AppOpsService] = c => new Android.App.AppOpsManager();
            ScreenExtras.Add(() => BackStack.FirstOrDefault(a => a.IsInPictureInPictureMode) is Android.App.Activity pip ? new[] { "picture-in-picture window: " + pip.GetType().Name } : new string[0]);
        }
    }
}
