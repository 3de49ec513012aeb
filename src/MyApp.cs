/*
 * The Android application class, which builds one shared Picasso instance when the process starts.
 */
using System;
using Android.App;
using Android.Runtime;
using Square.Picasso;

namespace EventApp
{
    [Application]
    public class MyApp : Application
    {
        /// <summary>The app-wide Picasso instance with its disk cache.</summary>
        public static Picasso picassoWithCache;

        public MyApp()
        {
        }

        /// <summary>
        /// The .NET Android runtime uses this constructor when it wraps an existing Java object.
        /// </summary>
        public MyApp(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // This is set only after base.OnCreate, so picassoWithCache stays null until the
            // application has been created.
            picassoWithCache = new Picasso.Builder(this).Build();
        }
    }
}
