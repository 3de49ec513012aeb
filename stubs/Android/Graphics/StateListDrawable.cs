// Stand-in for Android.Graphics.Drawables.StateListDrawable: the drawables by state set, in the order added.
using System.Collections.Generic;

namespace Android.Graphics.Drawables
{
    public partial class StateListDrawable : Drawable
    {
        public readonly List<(int[] states, Drawable drawable)> States = new List<(int[], Drawable)>();

        /// <summary>Adds a drawable for a state set; the first entry whose states all match is drawn.</summary>
        public void AddState(int[] stateSet, Drawable drawable)
        {
            States.Add((stateSet, drawable));
            if (States.Count == 1) Source = drawable?.Source;
        }
    }
}
