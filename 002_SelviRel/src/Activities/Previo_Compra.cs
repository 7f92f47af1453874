/*
 * Shows a purchase page in an embedded web view and closes the screen with a result once the page
 * navigates to a recognised outcome address. OnCreate reads the target address from the launching
 * intent's "url" extra and sends the signed-in user's token as a request header. The nested web
 * client watches every navigation. When an address matches one of the success patterns or one of
 * the back or failure patterns, it hands that address to dofinish. dofinish sets Ok or Canceled
 * and calls Finish, so the caller learns the outcome in its activity-result callback.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Content;
using CalnoNex.Services;
using RalsaRex.Models;
using System.Collections.Generic;
using RalsaRex.Utils;
namespace SelviRel.Activities
{
    [Activity(Label = "Previo_Compra", Theme = "@style/AppTheme")]
    public class Previo_Compra : BaseActivity
    {
        WebView webView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.previo_Compra);
            initToolBar();
            SelviRel.GASConnect.GetGASInstance().Track_App_Page("Previo Compra");
            var url = Intent.GetStringExtra("url") ?? "Error";
            webView = FindViewById<WebView>(Resource.Id.webView);
            // The client gets dofinish as its callback; without it the outcome addresses would
            // load as ordinary pages and the screen would stay open.
            webView.SetWebViewClient(new IngresarWebClient(dofinish));
            Dictionary<String, string> dict = new Dictionary<string, string>();
            dict.Add("token", RalsaRex.Constants.user.token);

            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.AllowFileAccessFromFileURLs = true;
            webView.LoadUrl(url, dict);
            webView.Settings.AllowUniversalAccessFromFileURLs = true;
        }

        public void dofinish(string url)
        {
            Intent result = new Intent();
            Bundle b = new Bundle();

            // Success addresses are matched exactly, plus any address containing the payment-ok
            // path; the back and failure addresses in the second branch set Canceled instead.
            if (url == "ioscalnonex://confirmado" || url == "calnonex://pedido-ok" || url == "calnonex://ingreso-no-seguro-ok" || url.Contains("loteriacalnonex.com/v1/pedidos/pago/ok/"))
            {
                SetResult(Result.Ok, result);

            } else if(url == "ioscalnonex://volver" || url.Contains("pago/ko/") || url == "calnonex://pedido-ko" || url == "calnonex://ingreso-no-seguro-ko")
            {
                SetResult(Result.Canceled, result);
            }
            result.PutExtras(b);
            Finish();
        }

        public delegate void OnLinkSelectedHandler(string url);
        class IngresarWebClient : WebViewClient
        {
            OnLinkSelectedHandler linkSelected;
            public IngresarWebClient(OnLinkSelectedHandler handler)
            {
                linkSelected = handler;
            }

            /// <summary>
            /// Returning true stops the web view from loading the matched addresses itself; any
            /// other address returns false and loads normally.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {

                if (url == "ioscalnonex://confirmado" || url == "calnonex://pedido-ok" || url == "calnonex://ingreso-no-seguro-ok" || url.Contains("loteriacalnonex.com/v1/pedidos/pago/ok/"))
                {
                    linkSelected(url);
                    return true;
                }
                else if (url == "ioscalnonex://volver" || url.Contains("pago/ko/") || url == "calnonex://pedido-ko" || url == "calnonex://ingreso-no-seguro-ko")
                {
                    linkSelected(url);
                    return true;
                }

                return false;
            }
        }
    }
}
