// Stand-in for Android.Widget adapter views: ListView, GridView, Spinner, BaseAdapter and ArrayAdapter.
// Every row is created through the adapter's GetView; the console's "item N" / "select ID N" act on them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IListAdapter { int Count { get; } long GetItemId(int position); View GetView(int position, View convertView, ViewGroup parent); }
    public interface ISpinnerAdapter : IListAdapter { }

    public abstract partial class BaseAdapter : Java.Lang.Object, ISpinnerAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual bool IsEmpty => Count == 0;
    }

    public abstract partial class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public partial class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly Context context;
        readonly List<T> items;
        public ArrayAdapter(Context context, int resource, IList<T> objects) { this.context = context; items = objects.ToList(); }
        public ArrayAdapter(Context context, int resource, T[] objects) : this(context, resource, (IList<T>)objects) { }
        public override T this[int position] => items[position];
        public override int Count => items.Count;
        public override long GetItemId(int position) => position;
        /// <summary>
        /// Ignored here; drop-down rows are built by GetView like the others.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }
        /// <summary>
        /// Ignores resource and convertView and makes a new TextView from the item's ToString;
        /// Android inflates the layout resource and may reuse convertView.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(context) { Text = items[position]?.ToString() };
    }

    public abstract partial class AdapterView : ViewGroup
    {
        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public partial class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        protected IListAdapter adapter;

        internal virtual void Rebind()
        {
            RemoveAllViews();
            if (adapter == null) return;
            // Every row is built at once, where Android builds only the rows in view as it
            // scrolls.
            for (int i = 0; i < adapter.Count; i++) AddView(adapter.GetView(i, null, this));
        }

        protected void SetListAdapter(IListAdapter a)
        {
            adapter = a;
            Rebind();
        }

        public int Count => adapter?.Count ?? 0;

        /// <summary>A tap on row position.</summary>
        public bool PerformItemClick(int position)
        {
            if (adapter == null || position < 0 || position >= adapter.Count) return false;
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, GetChildAt(position), position, adapter.GetItemId(position)));
            // Gives true even when no ItemClick handler is attached; Android reports true only
            // when a listener was called.
            return true;
        }
    }

    public partial class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public IListAdapter Adapter { get => adapter; set => SetListAdapter(value); }
    }

    public partial class GridView : AdapterView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public IListAdapter Adapter { get => adapter; set => SetListAdapter(value); }
    }

    public enum SpinnerMode { Dialog = 0, Dropdown = 1 }

    public partial class Spinner : AdapterView
    {
        /// <summary>
        /// The mode is ignored here.
        /// </summary>
        public Spinner(Context context, SpinnerMode mode) : base(context) { }
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        int selected = -1;
        public ISpinnerAdapter Adapter { get => adapter as ISpinnerAdapter; set { SetListAdapter(value); if (selected < 0 && Count > 0) SetSelection(0); } }
        public int SelectedItemPosition => selected;
        public long SelectedItemId => selected < 0 || adapter == null ? long.MinValue : adapter.GetItemId(selected);

        /// <summary>Selects a row; like Android, the listener hears of it when the selection changes.</summary>
        public void SetSelection(int position)
        {
            if (adapter == null || position < 0 || position >= adapter.Count || position == selected) return;
            selected = position;
            var view = GetChildAt(position);
            AndroidHost.UiThread.Instance.Post(_ => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, adapter.GetItemId(position))), null);
        }

        public override bool PrintsChildren => false;

        public override string Describe()
        {
            var row = GetChildAt(selected) as TextView;
            return "selected " + selected + (row != null ? " \"" + row.Text + "\"" : "") + " of " + Count;
        }
    }
}
