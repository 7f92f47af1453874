/*
 * Wraps a .NET object in a Java.Lang.Object so it can pass through Android APIs that take Java
 * objects, and unwraps it again. Only wrappers made by ToJavaObject can be unwrapped, and
 * ToNetObject disposes the wrapper, so each wrapper is meant to be read once.
 */
using System;

namespace SelviRel.utils
{ 
    public class JavaHolder : Java.Lang.Object
    {
        public readonly object Instance;

        public JavaHolder(object instance)
        {
            Instance = instance;
        }
    }

    public static class ObjectExtensions
    {
        public static TObject ToNetObject<TObject>(this Java.Lang.Object value)
        {
            if (value == null)
            {
                return default(TObject);
            }

            var holder = value as JavaHolder;
            if (holder == null)
            {
                throw new InvalidOperationException("Unable to convert to .NET object. Only Java.Lang.Object created with .ToJavaObject() can be converted.");
            }

            try
            {
                return (TObject)holder.Instance;
            }
            finally
            {
                // Runs even when the cast throws InvalidCastException for a wrong TObject, so the
                // wrapper is disposed in every case.
                value.Dispose();
            }
        }

        public static Java.Lang.Object ToJavaObject<TObject>(this TObject value)
        {
            // A null reference is returned as null instead of being wrapped.
            if (Equals(value, default(TObject)) && typeof(TObject).IsValueType == false)
            {
                return null;
            }

            return new JavaHolder(value);
        }
    }
}
