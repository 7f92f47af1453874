// Stands in for the FloatingSearchView library (FloatingSearchViews, FloatingSearchViewLibrary.Suggestions.Model):
// a search bar view that layouts hold; the app only finds it and focuses it.
using Android.Content;
using Android.Widget;

namespace FloatingSearchViews
{
    public class FloatingSearchView : FrameLayout
    {
        public FloatingSearchView(Context context) : base(context) { }
    }
}

namespace FloatingSearchViewLibrary.Suggestions.Model
{
    // Imported by app files; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace Com.Syncfusion.Buttons
{
    // Imported by app files; nothing in it is used (Syncfusion's Java-side namespace).
    internal static class NamespaceMarker { }
}
