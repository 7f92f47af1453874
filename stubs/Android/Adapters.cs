// Stands in for Mono.Android: Android.Widget's adapter views and adapters (ListView, Spinner, BaseAdapter,
// ArrayAdapter, Filter).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : Android.Runtime.IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;

        public BaseAdapter() { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged() { Changed?.Invoke(); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position)
        {
            object item = this[position];
            return item as Java.Lang.Object ?? new Java.Lang.Object(item);
        }
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly System.Collections.IList items;

        internal ArrayAdapter(Context context, int resource, System.Collections.IList items)
        {
            Context = context;
            this.items = items;
        }

        internal Context Context { get; }

        /// <summary>
        /// Does nothing in this stub, so the drop-down uses the same plain item view; Android uses
        /// the given layout for the open list's rows.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }

        public override int Count { get { return items.Count; } }
        public override Java.Lang.Object GetItem(int position) { return new Java.Lang.Object(items[position]); }
        public override long GetItemId(int position) { return position; }

        /// <summary>The framework's one-line item: a TextView showing the item's text.</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The layout resource passed to the constructor is ignored, and every item becomes a
            // new bare TextView with the item's text; Android's ArrayAdapter inflates that
            // resource for each row.
            return new TextView(Context) { Text = items[position]?.ToString() };
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
            : base(context, textViewResourceId, (System.Collections.IList)objects) { }
    }

    /// <summary>A view that shows its adapter's items as children, rendered after the current message
    /// (as Android lays out on the next frame) and again after NotifyDataSetChanged.</summary>
    public abstract class AdapterView : ViewGroup
    {
        BaseAdapter observed;

        protected AdapterView(Context context) : base(context) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal abstract IAdapter RawAdapter { get; }

        internal void AdapterChanged()
        {
            if (observed != null) observed.Changed -= RequestLayout;
            observed = RawAdapter as BaseAdapter;
            if (observed != null) observed.Changed += RequestLayout;
            RequestLayout();
        }

        internal override void Render()
        {
            RemoveAllViewsInternal();
            var adapter = RawAdapter;
            if (adapter == null) return;
            // Every item's view is built with a null convertView on each render, so views are
            // never recycled; Android's ListView builds views only for visible rows and passes
            // recycled ones back.
            for (int i = 0; i < adapter.Count; i++) AddView(adapter.GetView(i, null, this));
        }

        internal virtual bool PerformItemClick(int position)
        {
            var adapter = RawAdapter;
            if (adapter == null || position < 0 || position >= adapter.Count) return false;
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, GetChildAt(position), position, adapter.GetItemId(position)));
            return true;
        }

        internal void RaiseItemSelected(int position)
        {
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(0), position, RawAdapter.GetItemId(position)));
        }

        public sealed class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent; View = view; Position = position; Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public sealed class ItemSelectedEventArgs : EventArgs
        {
            internal ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent; View = view; Position = position; Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        IListAdapter adapter;

        public ListView(Context context) : base(context) { }

        public IListAdapter Adapter
        {
            get { return adapter; }
            set { adapter = value; AdapterChanged(); }
        }

        internal override IAdapter RawAdapter { get { return adapter; } }

        /// <summary>
        /// Divider and DividerHeight are only kept here and nothing draws them; Android's ListView
        /// draws them between rows.
        /// </summary>
        public Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
    }

    public abstract class AbsSpinner : AdapterView
    {
        ISpinnerAdapter adapter;

        protected AbsSpinner(Context context) : base(context) { }

        public ISpinnerAdapter Adapter
        {
            get { return adapter; }
            set { adapter = value; Selected = -1; AdapterChanged(); }
        }

        internal override IAdapter RawAdapter { get { return adapter; } }

        internal int Selected { get; private set; } = -1;
        internal List<string> Options { get; } = new List<string>();

        /// <summary>Shows the selected item; selects the first when there was none, firing ItemSelected.</summary>
        internal override void Render()
        {
            RemoveAllViewsInternal();
            Options.Clear();
            if (adapter == null || adapter.Count == 0) { Selected = -1; return; }
            for (int i = 0; i < adapter.Count; i++) Options.Add(Screen.TextOf(adapter.GetView(i, null, this)));
            bool first = Selected < 0 || Selected >= adapter.Count;
            if (first) Selected = 0;
            AddView(adapter.GetView(Selected, null, this));
            if (first) RaiseItemSelected(Selected);
        }

        internal override bool PerformItemClick(int position)
        {
            if (adapter == null || position < 0 || position >= adapter.Count) return false;
            bool changed = position != Selected;
            Selected = position;
            RemoveAllViewsInternal();
            AddView(adapter.GetView(position, null, this));
            if (changed) RaiseItemSelected(position);
            return true;
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
    }

    public interface IFilterable : Android.Runtime.IJavaObject
    {
        Filter Filter { get; }
    }

    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);

        System.Threading.Tasks.Task worker = System.Threading.Tasks.Task.CompletedTask;

        /// <summary>Filters on the filter's own worker thread, one request after another, and publishes on the UI
        /// thread; an exception while filtering publishes empty results, as on Android.</summary>
        public void InvokeFilter(string constraint)
        {
            var looper = Looper.Main;
            looper.OperationStarted();
            // Each call is queued after the previous one and every queued request is filtered and
            // published in turn; Android's Filter drops pending requests when a new one comes, so
            // only the latest one still waiting runs.
            lock (this)
                worker = worker.ContinueWith(_ =>
                {
                    var text = constraint == null ? null : new Java.Lang.String(constraint);
                    FilterResults results;
                    try { results = PerformFiltering(text); }
                    catch (Exception) { results = new FilterResults(); }
                    looper.Post(() => { try { PublishResults(text, results); } finally { looper.OperationCompleted(); } });
                }, System.Threading.Tasks.TaskScheduler.Default);
        }

        public class FilterResults : Java.Lang.Object
        {
            public FilterResults() { }
            public Java.Lang.Object Values { get; set; }
            public int Count { get; set; }
        }
    }
}
