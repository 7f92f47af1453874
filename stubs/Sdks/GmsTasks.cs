// Stands in for Google Play services: Android.Gms.Tasks (the Task a Play services call returns, with its listeners)
// and Android.Gms.Common.Apis (status codes and the Status parcel).
using Android.OS;

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public interface IOnFailureListener
    {
        void OnFailure(Java.Lang.Exception e);
    }

    /// <summary>The outcome of a Play services call. Here every call finishes before it returns its Task, so a
    /// listener runs as soon as it is added, with the result or the error.</summary>
    public class Task : Java.Lang.Object
    {
        readonly Java.Lang.Object result;
        readonly Java.Lang.Exception error;

        internal Task(Java.Lang.Object result, Java.Lang.Exception error)
        {
            this.result = result;
            this.error = error;
        }

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            if (error == null) listener.OnSuccess(result);
            return this;
        }

        public Task AddOnFailureListener(IOnFailureListener listener)
        {
            if (error != null) listener.OnFailure(error);
            return this;
        }
    }
}

namespace Android.Gms.Common.Apis
{
    public enum CommonStatusCodes { Success = 0, Timeout = 15 }

    /// <summary>Play services' Status (bound as Statuses), carried in broadcast extras.</summary>
    public class Statuses : Java.Lang.Object, IParcelable
    {
        public Statuses(int statusCode) { StatusCode = statusCode; }
        public int StatusCode { get; }
    }

    /// <summary>Named only by a `using static` directive in the app.</summary>
    public abstract class GoogleApiClient : Java.Lang.Object { }
}

namespace Android.Gms.Analytics
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}
