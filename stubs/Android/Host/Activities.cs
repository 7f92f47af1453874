// Stands in for Android's activity manager (part of Mono.Android's host): the activity stack and lifecycle,
// results, dialogs per activity, broadcasts, and runtime permissions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.Host
{
    internal static class Activities
    {
        internal static readonly List<Activity> Stack = new List<Activity>();
        static readonly Dictionary<Activity, List<Dialog>> dialogs = new Dictionary<Activity, List<Dialog>>();

        internal static Activity Foreground { get { return Stack.Count > 0 ? Stack[Stack.Count - 1] : null; } }

        /// <summary>Requests for a result that went to another app: (intent, request code, who asked).</summary>
        static readonly List<Tuple<Intent, int, object>> external = new List<Tuple<Intent, int, object>>();

        internal static void Reset()
        {
            Stack.Clear();
            dialogs.Clear();
            external.Clear();
        }

        /// <summary>The other app answers the latest request made with this action.</summary>
        internal static bool ReturnFromOtherApp(string action, Result resultCode, Intent data)
        {
            var request = external.LastOrDefault(r => r.Item1.Action == action);
            if (request == null) return false;
            external.Remove(request);
            Deliver(request.Item3, request.Item2, resultCode, data);
            return true;
        }

        internal static ActivityAttribute Attribute(Type type)
        {
            return (ActivityAttribute)type.GetCustomAttributes(typeof(ActivityAttribute), false).FirstOrDefault();
        }

        internal static string LabelOf(Type type) { return Attribute(type)?.Label ?? type.Name; }
        internal static string ThemeOf(Type type) { return Attribute(type)?.Theme; }

        /// <summary>startActivity: an intent for another app leaves the app; one of ours starts after the
        /// current message.</summary>
        internal static void Start(Context from, Intent intent, int requestCode, object resultTarget = null)
        {
            if (intent == null) throw new ArgumentNullException(nameof(intent));
            // Every intent without a component leaves the app here, even one whose action an
            // activity of this app declares in an intent filter, and nothing throws
            // ActivityNotFoundException; Android resolves implicit intents through all filters,
            // this app's included, and throws when nothing matches.
            if (intent.Component == null)
            {
                AndroidHost.LeaveApp(intent.ToString());
                if (requestCode >= 0) external.Add(Tuple.Create(intent, requestCode, resultTarget));
                return;
            }
            if (!typeof(Activity).IsAssignableFrom(intent.Component) || intent.Component.IsAbstract)
                throw new ActivityNotFoundException("Unable to find explicit activity class {" + intent.Component.FullName + "}");
            Looper.Main.Post(() => Launch(intent, requestCode, resultTarget));
        }

        static void Launch(Intent intent, int requestCode, object resultTarget)
        {
            var flags = intent.Flags;
            var top = Foreground;
            // The launcher's intent brings the running app to the front: its top activity comes back from behind
            // the launcher or the notification shade (paused, then resumed).
            if (intent.Action == Intent.ActionMain && flags.HasFlag(ActivityFlags.NewTask) && top != null)
            {
                if (top.Resumed) top.PerformPause();
                top.PerformResume();
                return;
            }
            if (flags.HasFlag(ActivityFlags.NewTask) && flags.HasFlag(ActivityFlags.ClearTask))
            {
                if (top != null && top.Resumed) top.PerformPause();
                foreach (var a in Stack.ToList()) Remove(a);
                top = null;
            }
            else if (flags.HasFlag(ActivityFlags.ClearTop) && Stack.FindLastIndex(a => a.GetType() == intent.Component) is int index && index >= 0)
            {
                if (top.Resumed) top.PerformPause();
                foreach (var a in Stack.Skip(index).ToList()) Remove(a);
                top = Foreground;
            }
            else if (flags.HasFlag(ActivityFlags.ReorderToFront) && Stack.FindLast(a => a.GetType() == intent.Component) is Activity existing)
            {
                if (existing != top)
                {
                    if (top.Resumed) top.PerformPause();
                    Stack.Remove(existing);
                    Stack.Add(existing);
                    existing.PerformResume();
                    LeftBehind(top);
                }
                return;
            }
            if (top != null && top.Resumed) top.PerformPause();

            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.RequestCode = requestCode;
            activity.ResultTarget = requestCode >= 0 ? resultTarget : null;
            Stack.Add(activity);
            activity.PerformCreate();
            if (activity.Finishing) return;
            activity.PerformResume();
            Looper.Main.Post(() => PrepareOptionsMenu(activity));
            if (top != null) LeftBehind(top);
        }

        /// <summary>An activity that another one covers: a NoHistory one is finished.</summary>
        static void LeftBehind(Activity covered)
        {
            if (!Stack.Contains(covered)) return;
            Application.Dispatch(c => c.OnActivityStopped(covered));
            if (Attribute(covered.GetType())?.NoHistory == true)
            {
                covered.Finishing = true;
                Remove(covered);
            }
        }

        static void PrepareOptionsMenu(Activity activity)
        {
            if (!Stack.Contains(activity) || activity.OptionsMenu != null) return;
            var menu = new Android.Views.Menu();
            if (activity.OnCreateOptionsMenu(menu)) activity.OptionsMenu = menu;
        }

        internal static void Finish(Activity activity)
        {
            if (activity.Finishing) return;
            activity.Finishing = true;
            Looper.Main.Post(() =>
            {
                if (!Stack.Contains(activity)) return;
                bool wasTop = activity == Foreground;
                if (activity.Resumed) activity.PerformPause();
                // The finished activity is destroyed before the one below it resumes; on Android
                // the one below resumes first, and the finished one's onStop and onDestroy come
                // after.
                Remove(activity);
                DeliverResult(activity);
                var next = Foreground;
                if (wasTop && next != null && !next.Resumed)
                {
                    next.PerformResume();
                    Looper.Main.Post(() => PrepareOptionsMenu(next));
                }
            });
        }

        static void Remove(Activity activity)
        {
            activity.Finishing = true;
            Stack.Remove(activity);
            dialogs.Remove(activity);
            Application.Dispatch(c => c.OnActivityDestroyed(activity));
        }

        /// <summary>The finished activity's result goes to whoever asked for it, if still there.</summary>
        static void DeliverResult(Activity finished)
        {
            if (finished.RequestCode < 0 || finished.ResultTarget == null) return;
            Deliver(finished.ResultTarget, finished.RequestCode, finished.ResultCode, finished.ResultData);
        }

        static void Deliver(object target, int code, Result result, Intent data)
        {
            switch (target)
            {
                case Fragment f when Stack.Contains(f.Activity):
                    f.OnActivityResult(code, result, data);
                    break;
                case Activity a when Stack.Contains(a):
                    a.PerformActivityResult(code, result, data);
                    break;
            }
        }

        internal static Activity OwnerOf(Dialog dialog) { return dialog.Context as Activity ?? Foreground; }

        internal static void ShowDialog(Dialog dialog)
        {
            // A dialog whose context is not an activity is shown over the foreground one, and a
            // dialog whose activity is gone is dropped without error; Android throws
            // WindowManager.BadTokenException when adding such a window.
            var owner = OwnerOf(dialog);
            if (owner == null || !Stack.Contains(owner)) return;
            if (!dialogs.TryGetValue(owner, out var list)) dialogs[owner] = list = new List<Dialog>();
            if (!list.Contains(dialog)) list.Add(dialog);
        }

        internal static void HideDialog(Dialog dialog)
        {
            var owner = OwnerOf(dialog);
            if (owner != null && dialogs.TryGetValue(owner, out var list)) list.Remove(dialog);
        }

        /// <summary>The dialog shown on top of the foreground activity, if any.</summary>
        internal static Dialog TopDialog
        {
            get
            {
                var top = Foreground;
                return top != null && dialogs.TryGetValue(top, out var list) && list.Count > 0 ? list[list.Count - 1] : null;
            }
        }

        /// <summary>sendBroadcast: to the named receiver, or to the app's receivers whose [IntentFilter] has the action.</summary>
        internal static void Broadcast(Intent intent)
        {
            var targets = intent.Component != null ? new[] { intent.Component }
                : AndroidHost.AppTypes.Where(t => t.GetCustomAttributes(typeof(IntentFilterAttribute), false)
                    .Any(f => ((IntentFilterAttribute)f).Actions.Contains(intent.Action)));
            foreach (var type in targets.Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract))
            {
                var receiver = (BroadcastReceiver)Activator.CreateInstance(type);
                Looper.Main.Post(() => receiver.OnReceive(AndroidHost.Application, intent));
            }
        }
    }

    /// <summary>Runtime permissions granted so far, kept in the data folder as Android keeps them.</summary>
    internal static class Permissions
    {
        static string FilePath { get { return Path.Combine(AndroidHost.DataDir, "permissions.txt"); } }

        internal static bool IsGranted(string permission)
        {
            return File.Exists(FilePath) && File.ReadAllLines(FilePath).Contains(permission);
        }

        internal static void Grant(string permission)
        {
            if (!IsGranted(permission)) File.AppendAllLines(FilePath, new[] { permission });
        }
    }
}
