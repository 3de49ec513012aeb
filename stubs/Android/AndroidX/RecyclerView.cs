// Stand-in for AndroidX RecyclerView: binds every row through the app's adapter when the adapter is set
// or notifies a change; layout managers and item decorations are kept, and what the decorations draw over
// the list is shown in the screen print.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        Adapter adapter;
        LayoutManager layoutManager;
        public readonly List<ItemDecoration> Decorations = new List<ItemDecoration>();

        public void SetLayoutManager(LayoutManager manager) => layoutManager = manager;
        public LayoutManager GetLayoutManager() => layoutManager;
        public void SetAdapter(Adapter a)
        {
            if (adapter != null) adapter.Attached.Remove(this);
            adapter = a;
            a?.Attached.Add(this);
            a?.OnAttachedToRecyclerView(this);
            Rebind();
        }
        public void AddItemDecoration(ItemDecoration decoration) => Decorations.Add(decoration);
        public int ItemDecorationCount => Decorations.Count;
        public void RemoveItemDecorationAt(int index) => Decorations.RemoveAt(index);
        public int GetChildAdapterPosition(View child) => IndexOfChild(child);

        /// <summary>
        /// Creates and binds a new holder for every item on each change, unlike AndroidX, which
        /// binds only the rows on screen and reuses holders.
        /// </summary>
        internal void Rebind()
        {
            RemoveAllViews();
            if (adapter == null) return;
            for (int position = 0; position < adapter.ItemCount; position++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
                holder.position = position;
                holder.ItemViewType = adapter.GetItemViewType(position);
                adapter.OnBindViewHolder(holder, position);
                AddView(holder.ItemView);
            }
        }

        public override string Describe()
        {
            var lines = Decorations.Select(d => d.Describe(this)).Where(l => l != null).Distinct().ToList();
            return lines.Count == 0 ? null : string.Join(" ", lines);
        }

        public abstract partial class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Attached = new List<RecyclerView>();
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            void Changed() { foreach (var r in Attached.ToList()) r.Rebind(); }
            public void NotifyDataSetChanged() => Changed();
            public void NotifyItemRangeInserted(int start, int count) { foreach (var r in Attached.ToList()) r.Inserted(start, count); }
            public void NotifyItemRangeRemoved(int start, int count) { foreach (var r in Attached.ToList()) r.Removed(start, count); }
        }

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            internal int position = -1;
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            public int AdapterPosition => ItemView.Parent is RecyclerView r ? r.IndexOfChild(ItemView) : position;
            public int ItemViewType { get; internal set; }
        }

        public abstract partial class LayoutManager : Java.Lang.Object { }

        public partial class State : Java.Lang.Object { }

        public abstract partial class ItemDecoration : Java.Lang.Object
        {
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state) { }
            /// <summary>What the decoration adds to the screen print of the list.</summary>
            public virtual string Describe(RecyclerView parent)
            {
                var canvas = new Canvas();
                OnDrawOver(canvas, parent, new State());
                return canvas.Drawn.Count == 0 ? null : "drawn over: " + string.Join(", ", canvas.Drawn.Select(v => v.Describe()));
            }
        }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1, Horizontal = 0;
        public LinearLayoutManager(Context context) { }
        /// <summary>
        /// Ignores reverseLayout in this stub, unlike AndroidX, which lays rows out from the end
        /// when it is true.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; }
        public int Orientation { get; set; } = Vertical;
    }

    public partial class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public int SpanCount { get; set; }
    }
}
