/*
 * Shows any web page in a WebView, using the "url" and "titulo" extras from the starting intent,
 * with the title placed in the toolbar. Registro opens it for the terms and conditions.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using SelviRel.utils;
using Android.Net;

namespace SelviRel.Activities
{
    [Activity(Label = "WebViewGenerica", Theme = "@style/AppTheme")]
    public class WebViewGenerica : BaseActivity
    {
        public delegate void OnLinkSelectedHandler(string url);
        WebView webView;
        TextView titulo;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.webviewgenerica);

            initToolBar();

            // A missing "url" extra loads the literal "Error", and a missing title shows
            // "CalnoNex".
            var url = Intent.GetStringExtra("url") ?? "Error";
            var tittle = Intent.GetStringExtra("titulo") ?? "CalnoNex";

            titulo = (TextView)FindViewById(Resource.Id.titulo_toolbar);

            webView = (WebView)FindViewById(Resource.Id.webView1);

            titulo.Text = tittle;

            // JavaScript and DOM storage are turned on for pages that need them, while file URLs
            // are denied access to other files and origins.
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.AllowFileAccessFromFileURLs = false;
            webView.Settings.AllowUniversalAccessFromFileURLs = false;
            webView.LoadUrl(url);
        }
    }
}
