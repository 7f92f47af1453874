// Stands in for the Glide image loader (Com.Bumptech.Glide and its Load, Request, Signature namespaces). Nothing is
// downloaded: a request is "ready" at once and shows its source on the ImageView (a resource by its id, a URL by
// its text), after the caller's code has run, as Glide does on the main thread. A null model fails, as in Glide.
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Com.Bumptech.Glide.Load;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Load.Resource.Gif;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Request.Target;

namespace Com.Bumptech.Glide
{
    public static class Glide
    {
        public static RequestManager With(Activity activity) { return new RequestManager(); }
        public static RequestManager With(Android.Support.V4.App.FragmentActivity activity) { return new RequestManager(); }
        public static RequestManager With(Android.Support.V4.App.Fragment fragment) { return new RequestManager(); }
        public static RequestManager With(Context context) { return new RequestManager(); }
    }

    public class RequestManager : Java.Lang.Object
    {
        public RequestBuilder Load(string @string) { return new RequestBuilder(false).Load(@string == null ? null : new Java.Lang.String(@string)); }
        public RequestBuilder AsGif() { return new RequestBuilder(true); }
    }

    public class RequestBuilder : Java.Lang.Object
    {
        readonly bool gif;
        Java.Lang.Object model;
        IRequestListener listener;

        internal RequestBuilder(bool gif) { this.gif = gif; }

        public RequestBuilder Apply(BaseRequestOptions options) { return this; }
        public RequestBuilder Load(Java.Lang.Object model) { this.model = model; return this; }
        public RequestBuilder Listener(IRequestListener listener) { this.listener = listener; return this; }

        public ViewTarget Into(ImageView view)
        {
            ViewTarget target = new ViewTarget(view);
            view.Post(() => Deliver(view, target));
            return target;
        }

        /// <summary>An int model is a drawable resource id; any other model is shown by its text (a URL).</summary>
        void Deliver(ImageView view, ViewTarget target)
        {
            if (model == null)
            {
                if (listener == null || !listener.OnLoadFailed(new GlideException("Received null model"), null, target, true))
                    view.SetImageDrawable(null);
                return;
            }
            string source = model.ToString();
            bool isResource = int.TryParse(source, out int resId);
            Drawable resource = gif ? new GifDrawable() : new LoadedDrawable();
            DataSource dataSource = isResource ? DataSource.Local : DataSource.Remote;
            if (listener != null && listener.OnResourceReady(resource, model, target, dataSource, true)) return;
            if (isResource) view.SetImageResource(resId);
            else view.SetImageURI(Android.Net.Uri.Parse(source));
        }
    }
}

namespace Com.Bumptech.Glide.Load
{
    /// <summary>A loaded still image.</summary>
    internal sealed class LoadedDrawable : Drawable { }

    public interface IKey { }

    public sealed class DataSource : Java.Lang.Object
    {
        public static DataSource Local { get; } = new DataSource();
        public static DataSource Remote { get; } = new DataSource();
    }
}

namespace Com.Bumptech.Glide.Load.Engine
{
    public class GlideException : Java.Lang.Exception
    {
        public GlideException(string message) : base(message) { }
    }

    public sealed class DiskCacheStrategy : Java.Lang.Object
    {
        public static DiskCacheStrategy None { get; } = new DiskCacheStrategy();
    }
}

namespace Com.Bumptech.Glide.Load.Resource.Gif
{
    public class GifDrawable : Drawable
    {
        public void SetLoopCount(int loopCount) { }
    }
}

namespace Com.Bumptech.Glide.Request
{
    public interface IRequestListener
    {
        bool OnLoadFailed(GlideException p0, Java.Lang.Object p1, ITarget p2, bool p3);
        bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, ITarget p2, DataSource p3, bool p4);
    }

    public abstract class BaseRequestOptions : Java.Lang.Object { }

    /// <summary>Options change how an image is drawn or cached; with nothing drawn or cached they change nothing here.</summary>
    public class RequestOptions : BaseRequestOptions
    {
        public static RequestOptions CircleCropTransform() { return new RequestOptions(); }
        public static RequestOptions DiskCacheStrategyOf(DiskCacheStrategy strategy) { return new RequestOptions(); }
        public static RequestOptions SkipMemoryCacheOf(bool skipMemoryCache) { return new RequestOptions(); }
        public static RequestOptions SignatureOf(IKey signature) { return new RequestOptions(); }
    }
}

namespace Com.Bumptech.Glide.Request.Target
{
    public interface ITarget { }

    public class ViewTarget : Java.Lang.Object, ITarget
    {
        internal ViewTarget(ImageView view) { View = view; }
        internal ImageView View { get; }
    }
}

namespace Com.Bumptech.Glide.Signature
{
    /// <summary>A cache key; nothing is cached here, so the key is not kept.</summary>
    public class ObjectKey : Java.Lang.Object, Com.Bumptech.Glide.Load.IKey
    {
        public ObjectKey(Java.Lang.Object @object) { }
    }
}
