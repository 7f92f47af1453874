// Stands in for Mono.Android: Android.Runtime (JNI plumbing types the app names).
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable { }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            // This is only a managed cast, unlike Xamarin's JavaCast, which can wrap the Java
            // object anew.
            return (TResult)instance;
        }
    }
}
