using Android.Webkit;

namespace SelviRel.utils
{
    public class HelloWebViewClient : WebViewClient
    {

        /// <summary>
        /// Every link, including external ones, loads in this same WebView; returning false also
        /// lets the original request go ahead.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, Android.Webkit.IWebResourceRequest request)
        {
            // Load the URL that is about to happen inside our own WebView.
            view.LoadUrl(request.Url.ToString());

            // Return 'false' if you want the current WebView 
            // to continue handling the URL. To prevent the URL   
            // from proceeding, return 'true' after your code.
            return false;
        }
    }
}
