// Stands in for the Android support library v7 (Xamarin.Android.Support.v7.AppCompat / RecyclerView):
// AppCompatActivity and its action bar, AlertDialog, Toolbar, RecyclerView, LinearLayoutManager, SearchView.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Views;

namespace Android.Support.V7.App
{
    /// <summary>
    /// Imitates the AppCompat activity, action bar, alert dialog, toolbar, RecyclerView and
    /// SearchView as plain objects that draw nothing.
    /// </summary>
    public class AppCompatActivity : global::Android.Support.V4.App.FragmentActivity
    {
        ActionBar actionBar;
        bool actionBarLooked;

        public void SetSupportActionBar(global::Android.Support.V7.Widget.Toolbar toolbar)
        {
            actionBar = new ActionBar(this, toolbar);
            actionBarLooked = true;
        }

        /// <summary>The toolbar's bar once set; else the window's own bar when the theme has one.</summary>
        public ActionBar SupportActionBar
        {
            get
            {
                if (!actionBarLooked)
                {
                    actionBarLooked = true;
                    if (!Window.NoTitle && ResourceTable.ThemeHasActionBar(Activities.ThemeOf(GetType())))
                        actionBar = new ActionBar(this, null);
                }
                return actionBar;
            }
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(global::Android.App.Activity activity, global::Android.Support.V7.Widget.Toolbar toolbar)
        {
            Title = Activities.LabelOf(activity.GetType());
            Toolbar = toolbar;
            if (toolbar != null) toolbar.Bar = this;
        }

        internal string Title;
        internal bool ShowTitle = true;
        internal bool HomeAsUp;
        internal readonly global::Android.Support.V7.Widget.Toolbar Toolbar;

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { HomeAsUp = showHomeAsUp; }
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { ShowTitle = showTitle; }
        public void SetHomeAsUpIndicator(Drawable indicator) { }
    }

    public class AlertDialog : global::Android.App.AlertDialog
    {
        internal AlertDialog(Context context) : base(context) { }

        public new class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(Positive, text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(Negative, text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(Neutral, text, handler); return this; }
            /// <summary>
            /// Each call returns the one dialog this builder filled, whereas the real Builder makes
            /// a new dialog on each Create.
            /// </summary>
            public AlertDialog Create() { return dialog; }
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        internal global::Android.Support.V7.App.ActionBar Bar;
    }

    public class RecyclerView : ViewGroup
    {
        Adapter adapter;

        public RecyclerView(Context context) : base(context) { }

        /// <summary>
        /// The manager is ignored. The real RecyclerView lays out no items until one is set, but
        /// this stub shows them all.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout) { }

        public void SetAdapter(Adapter adapter)
        {
            this.adapter = adapter;
            RequestLayout();
        }

        /// <summary>Each item: a holder made by OnCreateViewHolder and bound by OnBindViewHolder.</summary>
        internal override void Render()
        {
            RemoveAllViewsInternal();
            if (adapter == null) return;
            // This stub makes and binds a holder for every item, always with view type 0. The real
            // view makes holders only for visible rows and reuses them.
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                var holder = adapter.OnCreateViewHolder(this, 0);
                holder.AdapterPosition = i;
                adapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }

            public View ItemView { get; }
            public bool IsRecyclable { get; set; } = true;
            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) { }

        public int Orientation { get; set; } = Vertical;
    }

    public class SearchView : global::Android.Widget.LinearLayout
    {
        public SearchView(Context context) : base(context) { }

        public int InputType { get; set; }
        internal string Query = "";

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(Query));
            // This stub submits even an empty query, whereas the real SearchView submits only a
            // non-empty one.
            if (submit) QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(Query));
        }

        public sealed class QueryTextChangeEventArgs : EventArgs
        {
            internal QueryTextChangeEventArgs(string newText) { NewText = newText; }
            public string NewText { get; }
            public bool Handled { get; set; }
        }

        public sealed class QueryTextSubmitEventArgs : EventArgs
        {
            internal QueryTextSubmitEventArgs(string query) { NewText = query; }
            public string NewText { get; }
            public bool Handled { get; set; }
        }
    }
}

namespace Android.Support.V7.Widget.Helper
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace Android.Support.Design.Widget
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace Android.Support.Design.Chip
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}
