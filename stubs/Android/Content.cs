// Stands in for Mono.Android: Android.Content (Context, Intent, shared preferences, receivers),
// Android.Content.PM and Android.Content.Res.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Util;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public string PackageName { get { return AndroidHost.PackageName; } }
        public PackageManager PackageManager { get { return PackageManager.Instance; } }
        public Resources Resources { get { return Resources.Instance; } }
        public Context ApplicationContext { get { return AndroidHost.Application; } }

        public virtual void StartActivity(Intent intent) { Activities.Start(this, intent, -1); }
        public void SendBroadcast(Intent intent) { Activities.Broadcast(intent); }

        public ColorStateList GetColorStateList(int id) { return ColorStateList.ValueOf(Resources.GetColorValue(id)); }
        public Drawable GetDrawable(int id) { return Resources.GetDrawable(id); }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        ClearTop = 0x4000000,
        ReorderToFront = 0x20000,
        NewTask = 0x10000000,
        ClearTask = 0x8000,
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// Both arguments are dropped, so the object names nothing; Android's ComponentName keeps
        /// the package and class.
        /// </summary>
        public ComponentName(Context pkg, string cls) { }
    }

    public sealed class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class Intent : Java.Lang.Object
    {
        internal const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ExtraText = "android.intent.extra.TEXT";

        Bundle extras;

        public Intent() { }
        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        internal Type Component { get; set; }
        public string Action { get; private set; }
        internal Android.Net.Uri Data { get; private set; }
        internal string MimeType { get; private set; }
        internal string Package { get; private set; }
        internal ActivityFlags Flags { get; private set; }

        /// <summary>The extras, or null when none were put (as on Android).</summary>
        public Bundle Extras { get { return extras == null ? null : new Bundle(extras); } }

        Bundle ExtrasToWrite { get { return extras ?? (extras = new Bundle()); } }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { MimeType = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; MimeType = type; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent PutExtra(string name, string value) { ExtrasToWrite.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { ExtrasToWrite.Put(name, value); return this; }
        public Intent PutExtra(string name, int[] value) { ExtrasToWrite.Put(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { ExtrasToWrite.Put(name, value); return this; }
        public Intent PutExtras(Bundle extras)
        {
            foreach (var e in extras.Map) ExtrasToWrite.Put(e.Key, e.Value);
            return this;
        }

        public string GetStringExtra(string name) { return extras?.GetString(name); }
        public int GetIntExtra(string name, int defaultValue) { return extras == null ? defaultValue : extras.GetInt(name, defaultValue); }
        public bool HasExtra(string name) { return extras != null && extras.ContainsKey(name); }
        internal object GetExtra(string name) { return extras != null && extras.Map.TryGetValue(name, out var v) ? v : null; }

        /// <summary>The phone has an app for every action the app sends out (browser, installer, dialer, share).</summary>
        public ComponentName ResolveActivity(PackageManager pm)
        {
            return Component != null || Action != null ? new ComponentName(null, Component?.FullName ?? Action) : null;
        }

        /// <summary>How the screen names an intent that leaves the app.</summary>
        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add(Action);
            if (Component != null) parts.Add(Component.Name);
            if (Data != null) parts.Add(Data.ToString());
            if (MimeType != null) parts.Add("type=" + MimeType);
            if (Package != null) parts.Add("package=" + Package);
            if (extras != null)
                foreach (var e in extras.Map) parts.Add(e.Key + "=" + e.Value);
            return string.Join(" ", parts);
        }
    }

    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    /// <summary>Preferences kept as one JSON file per name in the app's data folder.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string path;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            foreach (var p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
            {
                if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
                else if (p.Value.ValueKind == JsonValueKind.True || p.Value.ValueKind == JsonValueKind.False) values[p.Name] = p.Value.GetBoolean();
            }
        }

        internal static SharedPreferences Open(string name)
        {
            string path = System.IO.Path.Combine(AndroidHost.DataDir, "shared_prefs", name + ".json");
            lock (open)
            {
                if (!open.TryGetValue(path, out var prefs)) open[path] = prefs = new SharedPreferences(path);
                return prefs;
            }
        }

        internal static void Forget() { lock (open) open.Clear(); }

        public ISharedPreferencesEditor Edit() { return new Editor(this); }

        public string GetString(string key, string defValue)
        {
            // A value stored under another type gives the default here; Android throws
            // ClassCastException from GetString and GetBoolean in that case.
            lock (values) return values.TryGetValue(key, out var v) && v is string s ? s : defValue;
        }

        public bool GetBoolean(string key, bool defValue)
        {
            lock (values) return values.TryGetValue(key, out var v) && v is bool b ? b : defValue;
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly List<string> removals = new List<string>();

            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor Remove(string key) { removals.Add(key); return this; }

            public bool Commit()
            {
                lock (prefs.values)
                {
                    // All removals run before all puts, so a put always wins over a remove of the
                    // same key in one editor; on Android the later of the two calls wins.
                    foreach (var key in removals) prefs.values.Remove(key);
                    foreach (var c in changes)
                        if (c.Value == null) prefs.values.Remove(c.Key); else prefs.values[c.Key] = c.Value;
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(prefs.path));
                    File.WriteAllText(prefs.path, JsonSerializer.Serialize(prefs.values));
                }
                // Always true here; a failed write throws from File.WriteAllText instead, while
                // Android's commit returns false.
                return true;
            }
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Label { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Permission { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public enum ScreenOrientation { Nosensor = 5 }

    public sealed class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>The app's own package gives its launcher intent; other apps are not installed.</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            if (packageName != AndroidHost.PackageName) return null;
            return new Intent(AndroidHost.Application, AndroidHost.MainLauncher).SetAction(Intent.ActionMain).AddFlags(ActivityFlags.NewTask);
        }

        public class NameNotFoundException : Exception { }
    }
}

namespace Android.Content.Res
{
    public sealed class ColorStateList : Java.Lang.Object
    {
        ColorStateList() { }
        /// <summary>
        /// The color is dropped and the list holds no colors; Android's ValueOf gives a list with
        /// that single color.
        /// </summary>
        public static ColorStateList ValueOf(Color color) { return new ColorStateList(); }
    }

    /// <summary>Reads the app's values and drawables through the resource table.</summary>
    public sealed class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public string GetString(int id) { return ResourceTable.GetString(id); }
        public Drawable GetDrawable(int id) { return new Drawable(ResourceTable.NameOf(id)); }
        /// <summary>
        /// The theme is ignored; Android resolves the drawable's theme attributes against it.
        /// </summary>
        public Drawable GetDrawable(int id, Theme theme) { return GetDrawable(id); }
        internal Color GetColorValue(int id) { return ResourceTable.GetColor(id); }

        public sealed class Theme : Java.Lang.Object { }
    }
}
