// Stands in for Mono.Android: Android.Views (View, ViewGroup, LayoutInflater, menus, Window) and
// Android.Views.Animations.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android views, view groups, inflaters, menus and the window as plain objects that
    /// keep ids, focus, clicks and layout requests but draw nothing.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { Left = 3, Center = 17 }

    [Flags]
    public enum SoftInput { StateHidden = 2, StateVisible = 4, AdjustResize = 16 }

    public enum WindowFeatures { NoTitle = 1 }

    [Flags]
    public enum WindowManagerFlags { DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

    public class View : Java.Lang.Object
    {
        IOnClickListener clickListener;
        ClickImplementor clickImplementor;

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; private set; }
        internal ViewGroup Parent { get; set; }
        internal bool HasFocus { get; private set; }
        /// <summary>The android:src / android:background resource name, shown on the screen.</summary>
        internal string ImageName { get; set; }
        /// <summary>The layout XML element this view was inflated from.</summary>
        internal string ElementName { get; set; }
        internal bool Clickable { get { return clickListener != null; } }

        public event EventHandler Click
        {
            add
            {
                if (clickImplementor == null) SetOnClickListener(clickImplementor = new ClickImplementor());
                clickImplementor.Handler += value;
            }
            remove { if (clickImplementor != null) clickImplementor.Handler -= value; }
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; }

        public bool PerformClick()
        {
            if (clickListener == null) return false;
            clickListener.OnClick(this);
            return true;
        }

        /// <summary>Runs the action on the UI thread after the current message.</summary>
        public bool Post(Action action)
        {
            Looper.Main.Post(action);
            return true;
        }

        public View FindViewById(int id) { return FindView(id); }

        public T FindViewById<T>(int id) where T : View { return (T)FindView(id); }

        internal virtual View FindView(int id) { return Id == id ? this : null; }

        public void SetBackgroundResource(int resid) { Background = new Drawable(ImageName = ResourceTable.NameOf(resid)); }
        public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }
        /// <summary>
        /// This stub ignores animations and foreground gravity, so nothing animates as it would on
        /// a device.
        /// </summary>
        public void StartAnimation(Android.Views.Animations.Animation animation) { }
        public void ClearAnimation() { }
        public void SetForegroundGravity(GravityFlags gravity) { }

        /// <summary>
        /// Here any view takes focus and true is returned. The real method can refuse a view that
        /// cannot take focus in touch mode, and then returns false.
        /// </summary>
        public bool RequestFocusFromTouch()
        {
            if (HasFocus) return true;
            var root = this;
            while (root.Parent != null) root = root.Parent;
            var old = root.FindFocused();
            if (old != null) old.SetFocus(false);
            SetFocus(true);
            return true;
        }

        void SetFocus(bool focus)
        {
            HasFocus = focus;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(focus));
        }

        internal virtual View FindFocused() { return HasFocus ? this : null; }

        public interface IOnClickListener : Android.Runtime.IJavaObject
        {
            void OnClick(View v);
        }

        sealed class ClickImplementor : Java.Lang.Object, IOnClickListener
        {
            public EventHandler Handler;
            public void OnClick(View v) { Handler?.Invoke(v, EventArgs.Empty); }
        }

        /// <summary>android:onClick="name": the [Export("name")] method of the hosting activity.</summary>
        internal sealed class DeclaredOnClickListener : Java.Lang.Object, IOnClickListener
        {
            readonly string name;
            public DeclaredOnClickListener(string name) { this.name = name; }

            public void OnClick(View v)
            {
                var activity = v.Context as Android.App.Activity
                    ?? throw new InvalidOperationException("android:onClick=\"" + name + "\" outside an activity");
                foreach (var m in activity.GetType().GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                {
                    foreach (Java.Interop.ExportAttribute export in m.GetCustomAttributes(typeof(Java.Interop.ExportAttribute), true))
                        if (export.Name == name)
                        {
                            try { m.Invoke(activity, new object[] { v }); }
                            catch (System.Reflection.TargetInvocationException e)
                            {
                                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                            }
                            return;
                        }
                }
                throw new InvalidOperationException("Could not find method " + name + "(View) in " + activity.GetType().Name);
            }
        }

        public sealed class FocusChangeEventArgs : EventArgs
        {
            internal FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount { get { return children.Count; } }
        public View GetChildAt(int index) { return index >= 0 && index < children.Count ? children[index] : null; }

        public void AddView(View child)
        {
            // Android throws IllegalStateException in this case, while this stub throws
            // InvalidOperationException.
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent.");
            children.Add(child);
            child.Parent = this;
        }

        internal void RemoveAllViewsInternal()
        {
            foreach (var c in children) c.Parent = null;
            children.Clear();
        }

        internal IReadOnlyList<View> Children { get { return children; } }

        bool layoutPending;

        /// <summary>Lays the children out after the current message (as Android does on the next frame), once
        /// however often it is asked before then.</summary>
        internal void RequestLayout()
        {
            if (layoutPending) return;
            layoutPending = true;
            Looper.Main.Post(() => { layoutPending = false; Render(); });
        }

        internal virtual void Render() { }

        internal override View FindView(int id)
        {
            if (Id == id) return this;
            foreach (var c in children)
            {
                var found = c.FindView(id);
                if (found != null) return found;
            }
            return null;
        }

        internal override View FindFocused()
        {
            if (HasFocus) return this;
            foreach (var c in children)
            {
                var found = c.FindFocused();
                if (found != null) return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            /// <summary>
            /// This stub drops the margins.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom) { }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        internal LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

        public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            return Inflater.Inflate(context, resource, root, attachToRoot);
        }
    }

    public interface IMenu : Android.Runtime.IJavaObject
    {
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
    }

    public interface IMenuItem : Android.Runtime.IJavaObject
    {
        int ItemId { get; }
        IMenuItem SetIcon(Drawable icon);
    }

    /// <summary>An options menu built from menu XML.</summary>
    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem FindItem(int id) { return Items.Find(i => i.ItemId == id); }
        public IMenuItem GetItem(int index) { return Items[index]; }
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; internal set; }
        internal string Title;
        internal View ActionView;
        internal bool Expanded;
        internal Android.Support.V4.View.MenuItemCompat.IOnActionExpandListener ExpandListener;
        /// <summary>
        /// This stub drops the icon, unlike Android, which shows it on the item.
        /// </summary>
        public IMenuItem SetIcon(Drawable icon) { return this; }
    }

    public sealed class MenuInflater : Java.Lang.Object
    {
        readonly Context context;
        internal MenuInflater(Context context) { this.context = context; }
        public void Inflate(int menuRes, IMenu menu) { Inflater.InflateMenu(context, menuRes, (Menu)menu); }
    }

    public sealed class Window : Java.Lang.Object
    {
        internal Window(Context context) { DecorView = new Android.Widget.FrameLayout(context); }

        /// <summary>The activity's root view; SetContentView puts the layout in it.</summary>
        public View DecorView { get; }
        internal bool NoTitle;

        /// <summary>
        /// This stub ignores both window settings, so flags and the soft input mode change nothing.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags) { }
        public void SetSoftInputMode(SoftInput mode) { }
    }
}

namespace Android.Views.Animations
{
    public sealed class Animation : Java.Lang.Object { }

    public static class AnimationUtils
    {
        /// <summary>
        /// This stub ignores the id and returns an empty animation, whereas Android throws for an
        /// id that names no animation resource.
        /// </summary>
        public static Animation LoadAnimation(Context context, int id) { return new Animation(); }
    }
}

namespace Android.Views.InputMethods
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}
