// Stands in for the Android support library v4 (Xamarin.Android.Support.v4): fragments and their manager,
// pager adapters, ViewPager, SwipeRefreshLayout, MenuItemCompat, ActivityCompat, ContextCompat, FileProvider,
// ResourcesCompat. Inside Android.Support.V4.* the name View means the namespace, hence global:: below.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        FragmentManager childFragmentManager;

        public Fragment() { }

        public Bundle Arguments { get; set; }
        public FragmentActivity Activity { get; internal set; }
        public Context Context { get { return Activity; } }
        public Resources Resources { get { return Activity.Resources; } }
        public FragmentManager ChildFragmentManager
        {
            get { return childFragmentManager ?? (childFragmentManager = new FragmentManager(Activity, this)); }
        }

        /// <summary>The view OnCreateView gave, while the fragment is shown.</summary>
        public global::Android.Views.View View { get; internal set; }
        /// <summary>
        /// True only while a view is shown here. Android's IsAdded is true from the add onward,
        /// even for a fragment that has no view.
        /// </summary>
        public bool IsAdded { get { return View != null; } }
        internal bool Created;

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void SetMenuVisibility(bool menuVisible) { }

        public void StartActivity(Intent intent) { Activity.StartActivity(intent); }
        public void StartActivityForResult(Intent intent, int requestCode) { Activity.StartActivityFromFragment(this, intent, requestCode); }

        /// <summary>Attaches the fragment to its activity: OnCreate once, then OnCreateView.</summary>
        internal global::Android.Views.View Attach(FragmentActivity activity, ViewGroup container)
        {
            Activity = activity;
            if (!Created)
            {
                Created = true;
                // Saved state is always null here, and OnAttach, OnViewCreated, OnStart and
                // OnResume are never called, unlike Android's fragment lifecycle.
                OnCreate(null);
            }
            View = OnCreateView(LayoutInflater.From(activity), container, null);
            return View;
        }
    }

    public class FragmentActivity : global::Android.App.Activity
    {
        FragmentManager supportFragmentManager;

        public FragmentManager SupportFragmentManager
        {
            get { return supportFragmentManager ?? (supportFragmentManager = new FragmentManager(this, null)); }
        }

        // As on Android, a fragment's request goes through its activity: the activity's OnActivityResult sees the
        // code with the fragment's index in the upper 16 bits, and this base hands the result on to the fragment.
        readonly Dictionary<int, Fragment> resultFragments = new Dictionary<int, Fragment>();
        int lastResultIndex;

        internal void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
        {
            if (requestCode == -1) { Activities.Start(this, intent, -1, this); return; }
            resultFragments[++lastResultIndex] = fragment;
            // Bits above the low 16 are masked off here. The support library instead throws
            // IllegalArgumentException for such request codes.
            Activities.Start(this, intent, (lastResultIndex << 16) | (requestCode & 0xffff), this);
        }

        protected override void OnActivityResult(int requestCode, global::Android.App.Result resultCode, Intent data)
        {
            if (resultFragments.Remove(requestCode >> 16, out var fragment))
                fragment.OnActivityResult(requestCode & 0xffff, (int)resultCode, data);
        }
    }

    public sealed class FragmentManager : Java.Lang.Object
    {
        readonly Fragment parent;
        readonly Dictionary<int, List<Fragment>> containers = new Dictionary<int, List<Fragment>>();
        int commits;

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            Activity = activity;
            this.parent = parent;
        }

        internal FragmentActivity Activity { get; }

        public FragmentTransaction BeginTransaction() { return new FragmentTransaction(this); }

        /// <summary>Runs a committed transaction after the current message: the container's fragments leave,
        /// the new ones come in.</summary>
        internal int Commit(List<Tuple<int, Fragment>> ops)
        {
            // Returns a running count from 0 here. Android returns the back stack entry's id, or a
            // negative number when AddToBackStack was not called.
            int id = commits++;
            Looper.Main.Post(() =>
            {
                foreach (var op in ops)
                {
                    var root = parent != null ? parent.View : Activity.Window.DecorView;
                    var container = root?.FindViewById(op.Item1) as ViewGroup
                        ?? throw new ArgumentException("No view found for id 0x" + op.Item1.ToString("x") + " for fragment " + op.Item2.GetType().Name);
                    if (!containers.TryGetValue(op.Item1, out var list)) containers[op.Item1] = list = new List<Fragment>();
                    // Replaced fragments only lose their view here. Android also takes them
                    // through OnDestroyView and, without a back stack, through OnDestroy.
                    foreach (var old in list) old.View = null;
                    list.Clear();
                    container.RemoveAllViewsInternal();
                    list.Add(op.Item2);
                    var view = op.Item2.Attach(Activity, container);
                    if (view != null) container.AddView(view);
                }
            });
            return id;
        }
    }

    public sealed class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Tuple<int, Fragment>> ops = new List<Tuple<int, Fragment>>();

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            ops.Add(Tuple.Create(containerViewId, fragment));
            return this;
        }

        public int Commit() { return manager.Commit(ops); }
    }

    /// <summary>Pages are fragments; a page leaving the pager's window keeps its fragment and loses its view.</summary>
    public abstract class FragmentPagerAdapter : global::Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentPages pages;

        protected FragmentPagerAdapter(FragmentManager fm) { pages = new FragmentPages(fm, GetItem, false); }

        public abstract Fragment GetItem(int position);

        internal override global::Android.Views.View Instantiate(ViewGroup pager, int position) { return pages.Instantiate(pager, position); }
        internal override void Destroy(int position) { pages.Destroy(position); }
        internal override void SetPrimary(int old, int position) { pages.SetPrimary(old, position); }
    }

    /// <summary>Pages are fragments; a page leaving the pager's window is dropped and made again later.</summary>
    public abstract class FragmentStatePagerAdapter : global::Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentPages pages;

        protected FragmentStatePagerAdapter(FragmentManager fm) { pages = new FragmentPages(fm, GetItem, true); }

        public abstract Fragment GetItem(int position);

        internal override global::Android.Views.View Instantiate(ViewGroup pager, int position) { return pages.Instantiate(pager, position); }
        internal override void Destroy(int position) { pages.Destroy(position); }
        internal override void SetPrimary(int old, int position) { pages.SetPrimary(old, position); }
    }

    /// <summary>What both fragment pagers do: a page's fragment comes from GetItem, its menu shows while the page is
    /// in front, and a page leaving the window loses its view (and with drop, its fragment too).</summary>
    sealed class FragmentPages
    {
        readonly FragmentManager manager;
        readonly Func<int, Fragment> getItem;
        readonly bool drop;
        readonly Dictionary<int, Fragment> fragments = new Dictionary<int, Fragment>();

        internal FragmentPages(FragmentManager manager, Func<int, Fragment> getItem, bool drop)
        {
            this.manager = manager;
            this.getItem = getItem;
            this.drop = drop;
        }

        internal global::Android.Views.View Instantiate(ViewGroup pager, int position)
        {
            if (!fragments.TryGetValue(position, out var fragment))
            {
                fragments[position] = fragment = getItem(position);
                fragment.SetMenuVisibility(false);
            }
            return fragment.View ?? fragment.Attach(manager.Activity, pager);
        }

        internal void Destroy(int position)
        {
            if (!fragments.TryGetValue(position, out var fragment)) return;
            fragment.View = null;
            if (!drop) return;
            // Android's FragmentStatePagerAdapter saves the dropped fragment's state and gives it
            // back when the page is made again. Here nothing is kept, and GetItem makes a fresh
            // fragment.
            fragment.Created = false;
            fragments.Remove(position);
        }

        internal void SetPrimary(int old, int position)
        {
            if (old >= 0 && fragments.TryGetValue(old, out var o)) o.SetMenuVisibility(false);
            // Android also sets the user-visible hint of both fragments; only menu visibility
            // changes here.
            if (fragments.TryGetValue(position, out var f)) f.SetMenuVisibility(true);
        }
    }

    public static class ActivityCompat
    {
        static readonly HashSet<global::Android.App.Activity> asking = new HashSet<global::Android.App.Activity>();

        /// <summary>The person allows every permission asked; the answer comes after the current message. As on
        /// Android, a request made while the activity's previous one is unanswered is cancelled at once (empty arrays).</summary>
        public static void RequestPermissions(global::Android.App.Activity activity, string[] permissions, int requestCode)
        {
            if (!asking.Add(activity))
            {
                activity.OnRequestPermissionsResult(requestCode, new string[0], new Permission[0]);
                return;
            }
            Looper.Main.Post(() =>
            {
                asking.Remove(activity);
                var results = new Permission[permissions.Length];
                foreach (var p in permissions) Permissions.Grant(p);
                activity.OnRequestPermissionsResult(requestCode, permissions, results);
            });
        }

        public interface IOnRequestPermissionsResultCallback : Android.Runtime.IJavaObject
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults);
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return Permissions.IsGranted(permission) ? Permission.Granted : Permission.Denied;
        }

        public static int GetColor(Context context, int id) { return ResourceTable.GetColor(id).ToArgb(); }
    }

    public static class FileProvider
    {
        public static global::Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            // Android maps the file to a root named in the provider's paths XML, keeps its path
            // below that root and throws if no root matches. Here only the file name follows the
            // authority.
            return global::Android.Net.Uri.Parse("content://" + authority + "/" + System.IO.Path.GetFileName(file.AbsolutePath));
        }
    }
}

namespace Android.Support.V4.Content.Res
{
    public static class ResourcesCompat
    {
        public static Drawable GetDrawable(Resources res, int id, Resources.Theme theme) { return res.GetDrawable(id, theme); }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) { return null; }

        internal abstract global::Android.Views.View Instantiate(ViewGroup pager, int position);
        internal abstract void Destroy(int position);
        internal abstract void SetPrimary(int old, int position);
    }

    /// <summary>Shows one page; the pages next to it are made too (Android's offscreen limit of one).</summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int current;
        int primary = -1;
        readonly Dictionary<int, global::Android.Views.View> pages = new Dictionary<int, global::Android.Views.View>();

        public ViewPager(Context context) : base(context) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                if (adapter != null)
                {
                    foreach (var p in pages.Keys) adapter.Destroy(p);
                    pages.Clear();
                }
                adapter = value;
                current = 0;
                primary = -1;
                RequestLayout();
            }
        }

        public int CurrentItem
        {
            get { return current; }
            set { SetCurrentItem(value, true); }
        }

        /// <summary>
        /// SmoothScroll is ignored here: the page changes at once, with no scroll animation.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count <= 0) return;
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            if (item == current) return;
            current = item;
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            // After the first layout the pages are made at once, as Android's populate() does.
            if (primary >= 0) Populate(); else RequestLayout();
        }

        internal override void Render() { Populate(); }

        /// <summary>Makes the current page and its neighbours, drops the others, shows the current one.</summary>
        internal void Populate()
        {
            RemoveAllViewsInternal();
            if (adapter == null || adapter.Count == 0) return;
            if (current >= adapter.Count) current = adapter.Count - 1;
            foreach (var p in new List<int>(pages.Keys))
                if (Math.Abs(p - current) > 1) { adapter.Destroy(p); pages.Remove(p); }
            for (int p = Math.Max(0, current - 1); p <= Math.Min(adapter.Count - 1, current + 1); p++)
                if (!pages.ContainsKey(p)) pages[p] = adapter.Instantiate(this, p);
            if (primary != current)
            {
                adapter.SetPrimary(primary, current);
                primary = current;
            }
            // Only the front page becomes a child here. On Android the neighbour pages are
            // children too, laid out off screen.
            if (pages[current] != null && pages[current].Parent == null) AddView(pages[current]);
        }

        public sealed class PageSelectedEventArgs : EventArgs
        {
            internal PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public static class MenuItemCompat
    {
        public static global::Android.Views.View GetActionView(IMenuItem item) { return ((MenuItem)item).ActionView; }

        public static IMenuItem SetOnActionExpandListener(IMenuItem item, IOnActionExpandListener listener)
        {
            ((MenuItem)item).ExpandListener = listener;
            return item;
        }

        public interface IOnActionExpandListener : Android.Runtime.IJavaObject
        {
            bool OnMenuItemActionCollapse(IMenuItem item);
            bool OnMenuItemActionExpand(IMenuItem item);
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        /// <summary>The pull gesture: the spinner shows and the listener is told.</summary>
        internal void Pull()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Android.Support.V4.Media
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace Android.Support.V4.Media.Session
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}
