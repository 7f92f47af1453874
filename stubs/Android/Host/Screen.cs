// Stands in for the phone's display (part of Mono.Android's host): prints the foreground activity's visible
// views, its action bar and menu, the open dialog, and the toasts, one line each, deterministically.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.Host
{
    internal static class Screen
    {
        internal static string Render(Activity activity, IEnumerable<string> toasts)
        {
            var sb = new StringBuilder();
            sb.Append(activity.GetType().Name).Append('\n');
            if (activity is Android.Support.V7.App.AppCompatActivity compat && compat.SupportActionBar is var bar && bar != null && bar.Toolbar == null)
                sb.Append("  action bar").Append(bar.ShowTitle ? " " + Quote(bar.Title) : "").Append(bar.HomeAsUp ? " [up]" : "").Append('\n');
            if (activity.OptionsMenu != null)
                foreach (var item in activity.OptionsMenu.Items)
                {
                    sb.Append("  menu ").Append(IdName(item.ItemId)).Append(item.Title != null ? " " + Quote(item.Title) : "").Append('\n');
                    if (item.Expanded) View(sb, item.ActionView, 2);
                }
            foreach (var child in ((ViewGroup)activity.Window.DecorView).Children) View(sb, child, 1);
            var dialog = Activities.TopDialog;
            if (dialog != null)
            {
                sb.Append("dialog").Append(dialog.Title != null ? " " + Quote(dialog.Title) : "").Append('\n');
                if (dialog.Message != null) sb.Append("  ").Append(Quote(dialog.Message)).Append('\n');
                if (dialog is ProgressDialog progress && progress.Style == ProgressDialogStyle.Horizontal)
                    sb.Append("  progress ").Append(progress.Progress).Append('\n');
                if (dialog.ContentView != null) View(sb, dialog.ContentView, 1);
                if (dialog.Buttons.Count > 0)
                    sb.Append("  ").Append(string.Join(" ", dialog.Buttons.Select(b => "[" + b.Text + "]"))).Append('\n');
            }
            foreach (var toast in toasts) sb.Append("toast ").Append(Quote(toast)).Append('\n');
            return sb.ToString();
        }

        internal static string IdName(int id)
        {
            var name = id != 0 ? ResourceTable.NameOf(id) : null;
            return name != null ? "#" + name : id != 0 ? "#" + id : null;
        }

        static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
        }

        static string TypeName(View view)
        {
            var type = view.GetType();
            return (type == typeof(View) || type == typeof(ViewGroup)) && view.ElementName != null ? view.ElementName : type.Name;
        }

        /// <summary>One view's line: "#id Type "text"" and its state; null when it says nothing.</summary>
        static string Line(View view)
        {
            var parts = new List<string>();
            var id = IdName(view.Id);
            if (id != null) parts.Add(id);
            parts.Add(TypeName(view));
            bool says = id != null || view.Clickable;
            switch (view)
            {
                case CompoundButton b:
                    parts.Add(b.Checked ? "[x]" : "[ ]");
                    if (b.Text.Length > 0) parts.Add(Quote(b.Text));
                    says = true;
                    break;
                case Android.Support.V7.Widget.SearchView s:
                    parts.Add(Quote(s.Query));
                    says = true;
                    break;
                case EditText edit:
                    parts.Add(Quote(edit.Text));
                    if (edit.Text.Length == 0 && edit.Hint != null) parts.Add("hint " + Quote(edit.Hint));
                    says = true;
                    break;
                case TextView text:
                    if (text.Text.Length > 0) { parts.Add(Quote(text.Text)); says = true; }
                    break;
                case Toolbar toolbar when toolbar.Bar != null:
                    if (toolbar.Bar.ShowTitle) parts.Add(Quote(toolbar.Bar.Title));
                    if (toolbar.Bar.HomeAsUp) parts.Add("[up]");
                    says = true;
                    break;
                case ViewPager pager when pager.Adapter != null:
                    parts.Add("page " + pager.CurrentItem + " of " + pager.Adapter.Count);
                    break;
                case SwipeRefreshLayout swipe when swipe.Refreshing:
                    parts.Add("(refreshing)");
                    break;
                case AbsSpinner spinner:
                    parts.Add("options " + string.Join(" | ", spinner.Options.Select((o, i) => i + " " + Quote(o))));
                    break;
                case WebView web:
                    parts.Add(web.Url ?? "(data)");
                    break;
            }
            if (view is ImageView && view.ImageName != null) parts.Add("<" + view.ImageName + ">");
            if (!view.Enabled) parts.Add("(disabled)");
            return says ? string.Join(" ", parts) : null;
        }

        static void View(StringBuilder sb, View view, int depth)
        {
            if (view == null || view.Visibility != ViewStates.Visible) return;
            var line = Line(view);
            if (line != null)
            {
                sb.Append(' ', depth * 2).Append(line).Append('\n');
                depth++;
            }
            if (view is WebView web)
            {
                if (web.PageText.Length > 0) sb.Append(' ', depth * 2).Append("text ").Append(Quote(web.PageText)).Append('\n');
                foreach (var link in web.Links)
                    sb.Append(' ', depth * 2).Append("link ").Append(Quote(link.Key)).Append(" -> ").Append(link.Value).Append('\n');
                if (web.Form != null)
                    sb.Append(' ', depth * 2).Append("form ").Append(web.Form.Method.ToUpperInvariant()).Append(' ').Append(web.Form.Action)
                      .Append(' ').Append(string.Join(" ", web.Form.Fields.Select(f => f.Key + "=" + Quote(f.Value)))).Append('\n');
                return;
            }
            if (!(view is ViewGroup group)) return;
            bool items = view is AdapterView && !(view is AbsSpinner) || view is RecyclerView;
            for (int i = 0; i < group.Children.Count; i++)
            {
                if (items)
                {
                    sb.Append(' ', depth * 2).Append('[').Append(i).Append("]\n");
                    View(sb, group.Children[i], depth + 1);
                }
                else View(sb, group.Children[i], depth);
            }
        }

        /// <summary>All the text a view shows, joined (a spinner option, a list row).</summary>
        internal static string TextOf(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible) return "";
            if (view is TextView t) return t.Text;
            if (view is ViewGroup g) return string.Join(" ", g.Children.Select(TextOf).Where(s => s.Length > 0));
            return "";
        }
    }
}
