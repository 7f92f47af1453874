// Stands in for Mono.Android: the Java.Lang, Java.IO, Java.Interop and Java.Util bindings the app uses.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of every bound type; here it can also carry a plain .NET value (int, string, array).</summary>
    public class Object : IJavaObject
    {
        internal object Value;

        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { }
        internal Object(object value) { Value = value; }

        public void Dispose() { }

        public static implicit operator Object(int value) { return new Object(value); }
        public static explicit operator string(Object value) { return value == null ? null : value.Value as string ?? value.ToString(); }

        public static Object FromArray<T>(T[] value) { return new Object(value); }
        public T[] ToArray<T>() { return (T[])Value; }

        public override string ToString() { return Value != null ? Value.ToString() : base.ToString(); }
    }

    public interface ICharSequence : IJavaObject { }

    public sealed class String : Object, ICharSequence
    {
        public String(string value) : base(value) { }
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public sealed class Class : Object
    {
        Class(Type type) { Name = type.FullName; }
        public string Name { get; }
        public static Class FromType(Type type) { return new Class(type); }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname) { AbsolutePath = pathname; }
        public string AbsolutePath { get; }
        public override string ToString() { return AbsolutePath; }
    }
}

namespace Java.Interop
{
    /// <summary>Names a method that layout XML reaches through android:onClick.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Java.Util
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace Org.Json
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}
