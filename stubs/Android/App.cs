// Stands in for Mono.Android: Android.App's Activity, Application, their attributes, PendingIntent and
// Android.Appwidget.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    public class Activity : ContextWrapper
    {
        Window window;
        FragmentManager fragmentManager;

        public Activity() { }

        public Intent Intent { get; set; }
        public Window Window { get { return window ?? (window = new Window(this)); } }
        public Application Application { get { return AndroidHost.Application; } }
        public LayoutInflater LayoutInflater { get { return LayoutInflater.From(this); } }
        public MenuInflater MenuInflater { get { return new MenuInflater(this); } }
        public FragmentManager FragmentManager { get { return fragmentManager ?? (fragmentManager = new FragmentManager(this)); } }

        // Kept by the engine: where a result goes, the result set, the state of the options menu.
        internal int RequestCode = -1;
        internal object ResultTarget;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Finishing;
        internal bool Resumed;
        internal Menu OptionsMenu;

        protected virtual void OnCreate(Bundle savedInstanceState) { Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState)); }
        protected virtual void OnResume() { Application.Dispatch(c => c.OnActivityResumed(this)); }
        protected virtual void OnPause() { Application.Dispatch(c => c.OnActivityPaused(this)); }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnBackPressed() { Finish(); }

        internal void PerformCreate() { OnCreate(null); }
        internal void PerformResume()
        {
            // The start callback is sent here, just before resume, since this stub has no separate
            // start step.
            Application.Dispatch(c => c.OnActivityStarted(this));
            Resumed = true;
            OnResume();
        }
        internal void PerformPause() { Resumed = false; OnPause(); }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }

        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            // Only NoTitle has any effect and true is always returned, even after SetContentView;
            // Android reports whether the feature is supported and throws when a feature is
            // requested after the content is added.
            if (featureId == WindowFeatures.NoTitle) Window.NoTitle = true;
            return true;
        }

        public void SetContentView(int layoutResID)
        {
            var decor = (ViewGroup)Window.DecorView;
            decor.RemoveAllViewsInternal();
            Inflater.Inflate(this, layoutResID, decor, true);
        }

        public View FindViewById(int id) { return Window.DecorView.FindViewById(id); }
        public T FindViewById<T>(int id) where T : View { return (T)Window.DecorView.FindViewById(id); }

        public void Finish() { Activities.Finish(this); }
        /// <summary>
        /// Empty in this stub, so no transition animation is applied; Android uses the two
        /// animations for the next transition.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public void StartActivityForResult(Intent intent, int requestCode) { Activities.Start(this, intent, requestCode, this); }

        public void RunOnUiThread(Action action) { Looper.Main.RunOnUiThread(action); }
    }

    public class Application : ContextWrapper
    {
        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        readonly System.Collections.Generic.List<IActivityLifecycleCallbacks> callbacks = new System.Collections.Generic.List<IActivityLifecycleCallbacks>();

        public virtual void OnCreate() { }

        public static Context Context { get { return AndroidHost.Application; } }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { callbacks.Add(callback); }

        internal static void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            var app = AndroidHost.Application;
            if (app != null) foreach (var c in app.callbacks.ToArray()) call(c);
        }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityDestroyed(Activity activity);
        }
    }

    /// <summary>The framework action bar; only named by the app (using static).</summary>
    public abstract class ActionBar : Java.Lang.Object { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Resource { get; set; }
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x8000000 }

    /// <summary>An intent to broadcast later (a widget tap).</summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }
        internal Intent Intent { get; }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // The context, request code and flags are ignored, and each call gives a new object;
            // Android matches an existing pending intent by request code and intent, and with
            // UpdateCurrent replaces its extras.
            return new PendingIntent(intent);
        }

        internal void Send() { Activities.Broadcast(Intent); }
    }
}

namespace Android.Appwidget
{
    /// <summary>Keeps what the provider last put on the home screen.</summary>
    public sealed class AppWidgetManager : Java.Lang.Object
    {
        internal static readonly AppWidgetManager Instance = new AppWidgetManager();
        internal RemoteViews Views;

        /// <summary>
        /// The provider is ignored and only the last views are kept; Android sends the views to
        /// every widget of that provider.
        /// </summary>
        public void UpdateAppWidget(ComponentName provider, RemoteViews views) { Views = views; }
    }

    public class AppWidgetProvider : BroadcastReceiver
    {
        internal const string ActionUpdate = "android.appwidget.action.APPWIDGET_UPDATE";

        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds) { }

        /// <summary>As on Android: an update broadcast becomes OnUpdate.</summary>
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == ActionUpdate && intent.GetExtra("appWidgetIds") is int[] ids)
                OnUpdate(context, AppWidgetManager.Instance, ids);
        }
    }
}
