// Stands in for Android's LayoutInflater / MenuInflater engine (part of Mono.Android's host): builds views from
// the embedded layout XML and menus from the embedded menu XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    internal static class Inflater
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";
        static Dictionary<string, Type> byFullName;
        static Dictionary<string, Type> bySimpleName;

        internal static void Reset() { byFullName = null; bySimpleName = null; }

        internal static View Inflate(Context context, int layoutId, ViewGroup root, bool attachToRoot)
        {
            // This id gives a bare TextView, where Android inflates its
            // simple_spinner_dropdown_item layout, which is a CheckedTextView.
            if (layoutId == Android.Resource.Layout.SimpleSpinnerDropDownItem)
            {
                var item = new TextView(context);
                if (root != null && attachToRoot) { root.AddView(item); return root; }
                return item;
            }
            // A missing layout throws a plain Exception whose message only names
            // Resources$NotFoundException, where Android throws Resources.NotFoundException
            // itself.
            var doc = ResourceTable.Xml(layoutId)
                ?? throw new Exception("Resources$NotFoundException: Resource ID #0x" + layoutId.ToString("x") + " (" + ResourceTable.NameOf(layoutId) + ")");
            var top = doc.Root;
            if (top.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren(context, top, root);
                return root;
            }
            var view = Build(context, top, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        /// <summary>One element and its children; the parent only decides the layout params, as on Android.</summary>
        static View Build(Context context, XElement e, ViewGroup parent)
        {
            // Only android:id and android:visibility carry over from the include tag, where
            // Android also applies its layout_width and layout_height when both are given.
            if (e.Name.LocalName == "include")
            {
                int layout = ResourceTable.IdOf((string)e.Attribute("layout"));
                var included = Inflate(context, layout, null, false);
                int id = ResourceTable.IdOf((string)e.Attribute(AndroidNs + "id"));
                if (id != 0) included.Id = id;
                var visibility = (string)e.Attribute(AndroidNs + "visibility");
                if (visibility != null) included.Visibility = Visibility(visibility);
                return included;
            }
            var view = Create(context, e);
            Apply(view, e, parent);
            if (view is ViewGroup group) AddChildren(context, e, group);
            return view;
        }

        static void AddChildren(Context context, XElement e, ViewGroup group)
        {
            foreach (var child in e.Elements())
            {
                if (child.Name.LocalName == "merge") { AddChildren(context, child, group); continue; }
                if (child.Name.LocalName == "requestFocus") continue;
                group.AddView(Build(context, child, group));
            }
        }

        static View Create(Context context, XElement e)
        {
            string name = e.Name.LocalName == "view" ? (string)e.Attribute("class") ?? "View" : e.Name.LocalName;
            var type = ViewType(name);
            View view = null;
            if (type != null)
            {
                var ctor = type.GetConstructor(new[] { typeof(Context) });
                if (ctor != null) view = (View)ctor.Invoke(new object[] { context });
            }
            // An unknown class name falls back to a plain View or ViewGroup here, where Android
            // throws an InflateException.
            if (view == null) view = e.HasElements ? new ViewGroup(context) : new View(context);
            view.ElementName = name.Substring(name.LastIndexOf('.') + 1);
            return view;
        }

        /// <summary>The View subclass an element names: by full name first, else by its last dotted segment.</summary>
        internal static Type ViewType(string name)
        {
            if (byFullName == null)
            {
                byFullName = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                bySimpleName = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                // The app's own references load first (an SDK's views may not be loaded yet).
                foreach (var r in AndroidHost.App.GetReferencedAssemblies())
                    try { System.Reflection.Assembly.Load(r); } catch (System.IO.IOException) { }
                var assemblies = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == typeof(View).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == typeof(View).Assembly.GetName().Name))
                    .OrderBy(a => a == typeof(View).Assembly ? 0 : 1).ThenBy(a => a.GetName().Name);
                foreach (var a in assemblies)
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (System.Reflection.ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types)
                    {
                        if (!typeof(View).IsAssignableFrom(t) || t.IsAbstract || t.IsNested && !t.IsNestedPublic) continue;
                        byFullName[t.FullName.Replace('+', '.')] = t;
                        if (!bySimpleName.ContainsKey(t.Name)) bySimpleName[t.Name] = t;
                    }
                }
            }
            if (byFullName.TryGetValue(name, out var type)) return type;
            return bySimpleName.TryGetValue(name.Substring(name.LastIndexOf('.') + 1), out type) ? type : null;
        }

        static ViewStates Visibility(string value)
        {
            return value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
        }

        static int Size(string value)
        {
            // Dimension values such as "16dp" give 0 in this stub, where Android converts them to
            // pixels.
            return value == "match_parent" || value == "fill_parent" ? ViewGroup.LayoutParams.MatchParent
                : value == "wrap_content" ? ViewGroup.LayoutParams.WrapContent : 0;
        }

        /// <summary>The attributes the runtime honours (see the contracts); the rest are ignored.</summary>
        static void Apply(View view, XElement e, ViewGroup parent)
        {
            string A(string name) { return (string)e.Attribute(AndroidNs + name); }

            view.Id = ResourceTable.IdOf(A("id"));
            int w = Size(A("layout_width")), h = Size(A("layout_height"));
            // A view with no parent still gets MarginLayoutParams here, where Android leaves the
            // layout params of a root-less inflated view null.
            view.LayoutParameters = parent is LinearLayout ? new LinearLayout.LayoutParams(w, h)
                : parent is RelativeLayout ? new RelativeLayout.LayoutParams(w, h)
                : parent is FrameLayout ? new FrameLayout.LayoutParams(w, h)
                : (ViewGroup.LayoutParams)new ViewGroup.MarginLayoutParams(w, h);
            if (A("visibility") != null) view.Visibility = Visibility(A("visibility"));
            if (A("enabled") != null) view.Enabled = A("enabled") == "true";
            if (A("onClick") != null) view.SetOnClickListener(new View.DeclaredOnClickListener(A("onClick")));
            string image = A("src") ?? A("background");
            if (image != null && (image.StartsWith("@drawable/") || image.StartsWith("@mipmap/")))
                view.ImageName = image.Substring(image.IndexOf('/') + 1);
            // A colour background is a ColorDrawable, as on Android.
            string background = A("background");
            if (background != null && (background.StartsWith("#") || background.StartsWith("@color/")))
                view.SetBackgroundColor(ResourceTable.ColorValue(background));
            if (view is TextView text)
            {
                if (A("text") != null) text.Text = ResourceTable.Text(A("text"));
                if (A("hint") != null) text.Hint = ResourceTable.Text(A("hint"));
            }
            if (view is CompoundButton button && A("checked") == "true") button.Checked = true;
            if (view is LinearLayout linear && A("orientation") == "vertical") linear.Orientation = Orientation.Vertical;
        }

        /// <summary>A menu's items: id, title, and an action view made from app:actionViewClass.</summary>
        internal static void InflateMenu(Context context, int menuRes, Menu menu)
        {
            var doc = ResourceTable.Xml(menuRes)
                ?? throw new Exception("Resources$NotFoundException: Resource ID #0x" + menuRes.ToString("x"));
            // Items inside submenus are flattened into this one menu, where Android builds a
            // SubMenu for them.
            foreach (var item in doc.Root.Descendants().Where(x => x.Name.LocalName == "item"))
            {
                var menuItem = new MenuItem
                {
                    ItemId = ResourceTable.IdOf((string)item.Attribute(AndroidNs + "id")),
                    Title = ResourceTable.Text((string)item.Attribute(AndroidNs + "title")),
                };
                string actionView = (string)item.Attribute(AppNs + "actionViewClass") ?? (string)item.Attribute(AndroidNs + "actionViewClass");
                var type = actionView == null ? null : ViewType(actionView);
                if (type != null) menuItem.ActionView = (View)Activator.CreateInstance(type, context);
                menu.Items.Add(menuItem);
            }
        }
    }
}
