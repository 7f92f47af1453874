// Stands in for Mono.Android: Android.OS, Android.Util, Android.Net, Android.Preferences, and the framework's
// Android.Manifest / Android.Resource constants.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string WriteContacts = "android.permission.WRITE_CONTACTS";
        }
    }

    /// <summary>The framework's own resource ids (android.R).</summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }

        public static class Layout
        {
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject { }

    /// <summary>A key/value map with Java's defaults for missing keys.</summary>
    public sealed class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();

        public Bundle() { }
        internal Bundle(Bundle other) { foreach (var e in other.Map) Map[e.Key] = e.Value; }

        public void PutInt(string key, int value) { Map[key] = value; }
        public void PutDouble(string key, double value) { Map[key] = value; }
        public void PutString(string key, string value) { Map[key] = value; }
        internal void Put(string key, object value) { Map[key] = value; }

        public string GetString(string key) { return Map.TryGetValue(key, out var v) ? v as string : null; }
        public int GetInt(string key) { return GetInt(key, 0); }
        public int GetInt(string key, int defaultValue) { return Map.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public double GetDouble(string key) { return Map.TryGetValue(key, out var v) && v is double d ? d : 0; }
        internal bool ContainsKey(string key) { return Map.ContainsKey(key); }

        public Java.Lang.Object Get(string key)
        {
            if (!Map.TryGetValue(key, out var v) || v == null) return null;
            return v as Java.Lang.Object ?? new Java.Lang.Object(v);
        }
    }

    public enum BuildVersionCodes { M = 23, N = 24, O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in reports Android 9 (API 28).</summary>
            public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.P; } }
        }
    }

    public static class Environment
    {
        /// <summary>The shared storage, in the data folder; it has its download folder, as a phone's has
        /// (whose storage ignores case).</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                string path = System.IO.Path.Combine(Android.Host.AndroidHost.DataDir, "sdcard");
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(path, "download"));
                return new Java.IO.File(path);
            }
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public sealed class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at 1 here, so dips equal pixels. On a device this is the screen's own density,
        /// such as 2 or 3.
        /// </summary>
        public float Density { get; } = 1f;
    }

    public static class Log
    {
        /// <summary>
        /// These log calls drop the message and return 0. Android's Log writes the message and
        /// returns the number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) { return 0; }
        public static int Info(string tag, string msg) { return 0; }
        public static int Error(string tag, string msg) { return 0; }
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            // Sp is multiplied by Density here, where Android uses ScaledDensity, which also
            // follows the user's font size setting.
            return unit == ComplexUnitType.Px ? value : value * metrics.Density;
        }
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) { return new Uri(uriString); }
        public static Uri FromFile(Java.IO.File file) { return new Uri("file://" + file.AbsolutePath); }
        public override string ToString() { return text; }
    }
}

namespace Android.Net.Http
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace Android.Net.Wifi
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace Android.Media
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
        {
            return SharedPreferences.Open(context.PackageName + "_preferences");
        }
    }
}
