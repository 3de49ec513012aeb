// Stand-in for the Activity, Window, Context and OS members for the action bar, transitions, window
// features, the task id, configuration contexts and the device's API level.
using System;
using Android.Content.Res;
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        public int TaskId => 1;
        public void SetActionBar(Android.Widget.Toolbar toolbar) { }
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
    }

    public enum DialogFragmentStyle { Normal = 0 }
}

namespace Android.Views
{
    public partial class Window
    {
        public void SetDecorFitsSystemWindows(bool decorFitsSystemWindows) { }
    }
}

namespace Android.Content
{
    public partial class Context
    {
        /// <summary>The stand-in has one configuration, so the context itself serves.</summary>
        public virtual Context CreateConfigurationContext(Configuration overrideConfiguration) => this;
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed partial class GeneratedEnumAttribute : Attribute { }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Tiramisu = 33 }

    public static partial class Build
    {
        /// <summary>The device runs the API level the manifest targets.</summary>
        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}
