// Stands in for the phone that runs the app (part of Mono.Android's host): starts an app from its assembly the
// way Android does, and performs the device's commands on the foreground activity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.Host
{
    public static class AndroidHost
    {
        static readonly object outputLock = new object();
        static readonly StringBuilder output = new StringBuilder();
        static readonly List<string> toasts = new List<string>();

        /// <summary>Device commands by name, beside the built-in ones: other parts add theirs (push, scan,
        /// finger...). A handler gets the rest of the command line, runs on the UI thread, and returns the
        /// text to print (or null); the host then waits for idle.</summary>
        public static readonly Dictionary<string, Func<string, string>> Commands = new Dictionary<string, Func<string, string>>();

        /// <summary>How long WaitIdle waits at most.</summary>
        public static TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>The first exception the app left unhandled on its UI thread since Start (the app stopped).</summary>
        public static Exception Crash { get; private set; }

        internal static string DataDir { get; private set; }
        internal static string PackageName { get; private set; }
        internal static Application Application { get; private set; }
        internal static Type MainLauncher { get; private set; }
        static Assembly app;
        static bool running;
        internal static Assembly App { get { return app; } }
        internal static Type[] AppTypes { get { return app.GetTypes(); } }

        /// <summary>Starts the app: its [Application] class (OnCreate), then its MainLauncher activity; waits
        /// for idle and returns what was printed meanwhile.</summary>
        public static string Start(Assembly app, string dataDir)
        {
            Stop();
            AndroidHost.app = app;
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            ResourceTable.Load(app);
            var manifest = ResourceTable.Xml("AndroidManifest.xml");
            PackageName = (string)manifest?.Root.Attribute("package") ?? app.GetName().Name.ToLowerInvariant();
            var types = AppTypes;
            var applicationType = types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.IsDefined(typeof(ApplicationAttribute), false));
            MainLauncher = types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && Activities.Attribute(t)?.MainLauncher == true)
                ?? throw new InvalidOperationException("no activity has MainLauncher = true");
            Looper.Main = new Looper();
            running = true;
            Looper.Main.Post(() =>
            {
                // A subclass without the (IntPtr, JniHandleOwnership) constructor is built here
                // with its parameterless one; Xamarin.Android needs that constructor to create an
                // Application subclass.
                var application = applicationType == null ? new Application(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer)
                    : (Application)(applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }) != null
                        ? Activator.CreateInstance(applicationType, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer)
                        : Activator.CreateInstance(applicationType));
                Application = application;
                application.OnCreate();
                // This first launch intent carries only ActionMain, while a real launcher also
                // sets the NewTask flag and the LAUNCHER category, so code that checks them sees a
                // different intent here than on a device.
                Activities.Start(application, new Intent(application, MainLauncher).SetAction(Intent.ActionMain), -1);
            });
            WaitIdle();
            return Drain();
        }

        /// <summary>Ends the running app, if any: its UI thread stops and the host forgets it.</summary>
        public static void Stop()
        {
            // The stopped looper stays in place, dropping what late work still posts to it.
            Looper.Main?.Quit();
            running = false;
            Activities.Reset();
            SharedPreferences.Forget();
            Inflater.Reset();
            AppWidgetManager.Instance.Views = null;
            Application = null;
            Crash = null;
            lock (outputLock)
            {
                output.Clear();
                toasts.Clear();
            }
        }

        /// <summary>Waits until the UI thread is idle (or IdleTimeout passes); false at the timeout.</summary>
        public static bool WaitIdle()
        {
            return !running || Looper.Main.WaitIdle(IdleTimeout);
        }

        /// <summary>Adds a line to what the current command prints.</summary>
        internal static void Print(string line)
        {
            lock (outputLock) output.Append(line).Append('\n');
        }

        /// <summary>Another app that the app started for a result (its intent had this action) answers; call it
        /// on the UI thread (from a command handler). False when no such request is pending.</summary>
        public static bool ReturnFromOtherApp(string action, Result resultCode, Intent data)
        {
            return Activities.ReturnFromOtherApp(action, resultCode, data);
        }

        internal static void LeaveApp(string what) { Print("leaving the app: " + what); }

        internal static void ShowToast(string text) { lock (outputLock) toasts.Add(text); }

        internal static void Crashed(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // Only the first crash is kept. The app's assembly stays loaded, so its static fields
            // keep their values past a crash and into the next Start, whereas Android begins a new
            // process.
            if (Crash == null) Crash = e;
            Print("the app stopped: " + e.GetType().FullName + ": " + e.Message);
            foreach (var frame in (e.StackTrace ?? "").Split('\n').Take(8)) Print("  " + frame.Trim());
            // As on Android, the process dies: every activity is gone.
            Activities.Reset();
        }

        static string Drain()
        {
            lock (outputLock)
            {
                var text = output.ToString();
                output.Clear();
                return text;
            }
        }

        /// <summary>The foreground activity's screen, and the toasts shown since the last screen.</summary>
        public static string Screen()
        {
            WaitIdle();
            string text = null;
            Run(() =>
            {
                List<string> shown;
                lock (outputLock)
                {
                    shown = new List<string>(toasts);
                    toasts.Clear();
                }
                var top = Activities.Foreground;
                text = top != null ? Android.Host.Screen.Render(top, shown)
                    : "(no activity: the app is closed)\n" + string.Concat(shown.Select(t => "toast \"" + t + "\"\n"));
            });
            return Drain() + text;
        }

        /// <summary>Performs one device command line, waits for idle, and returns what it printed.</summary>
        public static string Send(string commandLine)
        {
            var line = (commandLine ?? "").Trim();
            if (line.Length == 0) return "";
            int space = line.IndexOf(' ');
            string name = space < 0 ? line : line.Substring(0, space);
            string args = space < 0 ? "" : line.Substring(space + 1).Trim();
            if (name == "screen") return Screen();
            if (!running) return "error: the app is not running\n";
            string result = null;
            Run(() =>
            {
                try
                {
                    if (Commands.TryGetValue(name, out var handler)) result = handler(args);
                    else result = BuiltIn(name, args);
                }
                catch (CommandException e) { result = "error: " + e.Message; }
            });
            WaitIdle();
            var text = new StringBuilder();
            if (!string.IsNullOrEmpty(result)) text.Append(result.EndsWith("\n") ? result : result + "\n");
            text.Append(Drain());
            // The home screen shows the widget once the app has drawn it.
            if (name == "widget" && running) Run(() => text.Append(WidgetText()));
            return text.ToString();
        }

        static void Run(Action action)
        {
            if (!running) action();
            else Looper.Main.Invoke(action);
        }

        sealed class CommandException : Exception
        {
            public CommandException(string message) : base(message) { }
        }

        static string BuiltIn(string name, string args)
        {
            switch (name)
            {
                case "tap": Tap(Find(args)); return null;
                case "type":
                    {
                        var (target, text) = SplitTarget(args);
                        Type(Find(target), text);
                        return null;
                    }
                case "check":
                    {
                        var view = Find(args) as CompoundButton ?? throw new CommandException(args + " is not a check box, radio button or switch");
                        Tap(view);
                        return null;
                    }
                case "item": { var (target, n) = SplitNumber(args); Item(Find(target), n); return null; }
                case "page":
                    {
                        var (target, n) = SplitNumber(args);
                        var pager = Find(target) as ViewPager ?? throw new CommandException(target + " is not a ViewPager");
                        if (pager.Adapter == null || n < 0 || n >= pager.Adapter.Count) throw new CommandException("no page " + n);
                        pager.CurrentItem = n;
                        return null;
                    }
                case "refresh":
                    (Find(args) as SwipeRefreshLayout ?? throw new CommandException(args + " is not a SwipeRefreshLayout")).Pull();
                    return null;
                case "menu": Menu(args); return null;
                case "up": Up(); return null;
                case "back": Back(); return null;
                case "dialog": Dialog(args); return null;
                case "link":
                    {
                        var web = WebView();
                        var link = web.Links.FirstOrDefault(l => l.Key == args || l.Value == args);
                        if (link.Value == null) throw new CommandException("no link " + args);
                        web.FollowLink(link.Value);
                        return null;
                    }
                case "submit": WebView().Submit(); return null;
                case "widget": UpdateWidget(); return null;
                case "tapwidget": TapWidget(); return null;
                default: throw new CommandException("unknown command " + name);
            }
        }

        static Activity Top { get { return Activities.Foreground ?? throw new CommandException("no activity: the app is closed"); } }

        /// <summary>Where taps land: the open dialog if there is one, else the activity and its expanded action views.</summary>
        static IEnumerable<View> Roots()
        {
            var dialog = Activities.TopDialog;
            if (dialog != null)
            {
                if (dialog.ContentView != null) yield return dialog.ContentView;
                yield break;
            }
            var top = Top;
            if (top.OptionsMenu != null)
                foreach (var item in top.OptionsMenu.Items)
                    if (item.Expanded && item.ActionView != null) yield return item.ActionView;
            yield return top.Window.DecorView;
        }

        static IEnumerable<View> Shown(View view)
        {
            if (view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            if (view is ViewGroup g)
                foreach (var c in g.Children.ToList())
                    foreach (var v in Shown(c)) yield return v;
        }

        /// <summary>TARGET: "#id" or the visible text (an empty field by its hint), optionally "[N]" for the Nth match.</summary>
        static View Find(string target)
        {
            if (string.IsNullOrEmpty(target)) throw new CommandException("which view?");
            int index = 0;
            var m = Regex.Match(target, "^(.*)\\[(\\d+)\\]$");
            if (m.Success) { target = m.Groups[1].Value.Trim(); index = int.Parse(m.Groups[2].Value); }
            if (target.Length > 1 && target[0] == '"' && target[target.Length - 1] == '"') target = target.Substring(1, target.Length - 2);
            var views = Roots().SelectMany(Shown).ToList();
            List<View> found;
            if (target.StartsWith("#"))
            {
                string idName = target.Substring(1);
                var expanded = Activities.TopDialog == null ? Top.OptionsMenu?.Items.FirstOrDefault(i => i.Expanded
                    && string.Equals(ResourceTable.NameOf(i.ItemId), idName, StringComparison.OrdinalIgnoreCase)) : null;
                if (expanded != null) return expanded.ActionView;
                found = views.Where(v => v.Id != 0 && ResourceTable.NameOf(v.Id) == idName).ToList();
                if (found.Count == 0)
                    found = views.Where(v => v.Id != 0 && string.Equals(ResourceTable.NameOf(v.Id), idName, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            else
            {
                found = views.Where(v => v is TextView t && (t.Text.Trim() == target || t.Text.Length == 0 && t.Hint == target)).ToList();
                if (found.Count == 0)
                    found = views.Where(v => v is TextView t && string.Equals(t.Text.Trim(), target, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            if (index >= found.Count) throw new CommandException("no view " + target + (index > 0 ? "[" + index + "]" : "") + " on the screen");
            return found[index];
        }

        static (string, string) SplitTarget(string args)
        {
            var m = Regex.Match(args, "^(\"[^\"]*\"|\\S+)\\s*(.*)$", RegexOptions.Singleline);
            if (!m.Success) throw new CommandException("usage: type TARGET TEXT");
            return (m.Groups[1].Value, m.Groups[2].Value);
        }

        static (string, int) SplitNumber(string args)
        {
            var m = Regex.Match(args, "^(.*)\\s+(\\d+)$");
            if (!m.Success) throw new CommandException("usage: TARGET N");
            return (m.Groups[1].Value.Trim(), int.Parse(m.Groups[2].Value));
        }

        /// <summary>A touch: it goes to the deepest view under the finger that takes clicks.</summary>
        static void Tap(View view)
        {
            for (var v = view; v != null; v = v.Parent)
            {
                if (v.Clickable || v is Button || v is ImageButton || v is EditText)
                {
                    if (!v.Enabled) { Print("(disabled)"); return; }
                    if (v is EditText && !v.HasFocus) { v.RequestFocusFromTouch(); return; }
                    if (v is CompoundButton b) b.Toggle();
                    v.PerformClick();
                    return;
                }
                if (v.Parent is AdapterView list && !(list is AbsSpinner))
                {
                    list.PerformItemClick(list.Children.ToList().IndexOf(v));
                    return;
                }
                if (v.Parent is AbsSpinner) throw new CommandException("choose a spinner's option with: item TARGET N");
            }
            Print("(nothing happens)");
        }

        static void Type(View view, string text)
        {
            switch (view)
            {
                case SearchView search: search.SetQuery(text, true); break;
                case EditText edit:
                    if (!edit.Enabled) throw new CommandException("the field is disabled");
                    edit.RequestFocusFromTouch();
                    // The whole text replaces the field's content in one assignment, while typing
                    // on a device inserts one key at a time at the cursor, so text-change
                    // listeners see one change here instead of one per key.
                    edit.Text = text;
                    break;
                default: throw new CommandException("not a text field");
            }
        }

        static void Item(View view, int n)
        {
            switch (view)
            {
                case AdapterView list:
                    if (!list.PerformItemClick(n)) throw new CommandException("no item " + n);
                    break;
                case RecyclerView recycler:
                    if (n < 0 || n >= recycler.ChildCount) throw new CommandException("no item " + n);
                    Tap(recycler.GetChildAt(n));
                    break;
                default: throw new CommandException("not a list");
            }
        }

        static void Menu(string which)
        {
            var top = Top;
            var item = top.OptionsMenu?.Items.FirstOrDefault(i =>
                which.StartsWith("#") ? string.Equals(ResourceTable.NameOf(i.ItemId), which.Substring(1), StringComparison.OrdinalIgnoreCase)
                    : i.Title == which || string.Equals(ResourceTable.NameOf(i.ItemId), which, StringComparison.OrdinalIgnoreCase))
                ?? throw new CommandException("no menu item " + which);
            // When OnOptionsItemSelected returns true, the action view never expands here;
            // Android's menu expands a collapsible action view after the selection whatever it
            // returns.
            if (top.OnOptionsItemSelected(item)) return;
            if (item.ActionView != null && !item.Expanded && (item.ExpandListener == null || item.ExpandListener.OnMenuItemActionExpand(item)))
                item.Expanded = true;
        }

        static void Up()
        {
            var top = Top;
            var bar = (top as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar;
            if (bar == null || !bar.HomeAsUp) throw new CommandException("no up arrow on this screen");
            // The handler's answer is ignored. On Android, when OnOptionsItemSelected returns
            // false for Home, AppCompatActivity goes on to OnSupportNavigateUp and the parent
            // activity, whereas here the arrow does only what the app's own handler does.
            top.OnOptionsItemSelected(new MenuItem { ItemId = Android.Resource.Id.Home });
        }

        /// <summary>The back key: closes the dialog (if it may be cancelled), collapses an action view, or
        /// goes to the activity.</summary>
        static void Back()
        {
            var top = Top;
            var dialog = Activities.TopDialog;
            if (dialog != null)
            {
                // Dismiss is called directly, so a cancel listener is not notified; Android's back
                // key calls Cancel on a cancelable dialog, which notifies it and then dismisses.
                if (dialog.Cancelable) dialog.Dismiss();
                return;
            }
            var expanded = top.OptionsMenu?.Items.FirstOrDefault(i => i.Expanded);
            if (expanded != null)
            {
                if (expanded.ExpandListener == null || expanded.ExpandListener.OnMenuItemActionCollapse(expanded)) expanded.Expanded = false;
                return;
            }
            top.OnBackPressed();
        }

        static void Dialog(string text)
        {
            var dialog = Activities.TopDialog ?? throw new CommandException("no dialog is open");
            var button = dialog.Buttons.FirstOrDefault(b => b.Text == text)
                ?? dialog.Buttons.FirstOrDefault(b => string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase));
            if (button != null) dialog.Press(button);
            else Tap(Find(text));
        }

        static WebView WebView()
        {
            return Roots().SelectMany(Shown).OfType<WebView>().FirstOrDefault() ?? throw new CommandException("no web page on the screen");
        }

        /// <summary>The home screen asks the app's widget provider for an update.</summary>
        static void UpdateWidget()
        {
            var provider = AppTypes.FirstOrDefault(t => typeof(AppWidgetProvider).IsAssignableFrom(t) && !t.IsAbstract)
                ?? throw new CommandException("the app has no widget");
            var intent = new Intent(Application, provider).SetAction(AppWidgetProvider.ActionUpdate).PutExtra("appWidgetIds", new[] { 1 });
            Activities.Broadcast(intent);
        }

        static void TapWidget()
        {
            var views = AppWidgetManager.Instance.Views ?? throw new CommandException("the widget has not been drawn: run widget first");
            var click = views.Clicks.Values.FirstOrDefault() ?? throw new CommandException("the widget does not react to taps");
            click.Send();
        }

        static string WidgetText()
        {
            var views = AppWidgetManager.Instance.Views;
            if (views == null) return "widget: (empty)\n";
            var sb = new StringBuilder("widget ").Append(ResourceTable.NameOf(views.LayoutId)).Append('\n');
            foreach (var t in views.Texts) sb.Append("  ").Append(Android.Host.Screen.IdName(t.Key)).Append(" \"").Append(t.Value).Append("\"\n");
            foreach (var c in views.Clicks) sb.Append("  ").Append(Android.Host.Screen.IdName(c.Key)).Append(" tap -> ").Append(c.Value.Intent).Append('\n');
            return sb.ToString();
        }
    }
}
