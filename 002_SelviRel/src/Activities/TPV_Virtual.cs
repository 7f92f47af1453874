/*
 * Payment screen that loads the "url" extra in a WebView, sends the user's token as a request
 * header, and shows the "titulo" extra above it. IngresarWebClient intercepts the success and
 * failure redirects, passes them to dofinish, and records the outcome in Constants.pagoRealizado.
 * dofinish turns a success into Result.Ok, first offering to continue a pending basket from
 * Constants.bdLocal if one exists. A failure or back redirect becomes Result.Canceled, and the
 * screen then finishes so the caller's OnActivityResult runs.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using CalnoNex.BDLocal;
using RalsaRex;

namespace SelviRel.Activities
{
    [Activity(Label = "TPV_Virtual", Theme = "@style/AppTheme")]
    public class TPV_Virtual : BaseActivity
    {
         private WebView webView;
        private TextView titulo;
        private string _tipo;
        private string _JuegoID;
        /// <summary>
        /// Set on the first success redirect so the basket prompt is shown only once; later success
        /// redirects just return Ok.
        /// </summary>
        bool _finish;
        bool _esBote;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.web);
            GASConnect.GetGASInstance().Track_App_Page("TPV_VIRTUAL");

            initToolBar();
            String direccion = Intent.GetStringExtra("url") ?? "Error";
            String titul = Intent.GetStringExtra("titulo") ?? "";
            _JuegoID = Intent.GetStringExtra("juegoID") ?? "Error";
            _tipo = Intent.GetStringExtra("tipo") ?? "Error";
            webView = FindViewById<WebView>(Resource.Id.webView);
            titulo = FindViewById<TextView>(Resource.Id.activityNameSimple);
            titulo.Text = titul;
            // Every success or failure redirect is routed to dofinish; other navigations are
            // loaded normally by the client below.
            webView.SetWebViewClient(new IngresarWebClient(new OnLinkSelectedHandler((url) => dofinish(url))));
            // Headers passed to LoadUrl go only with this first request, not with pages the
            // WebView navigates to afterwards.
            Dictionary<string, string> headers = new Dictionary<string, string>()
            {
                {"token", Constants.user.token}
            };
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;

            webView.Settings.AllowFileAccessFromFileURLs = false;
            webView.Settings.AllowUniversalAccessFromFileURLs = false;
            webView.LoadUrl(direccion, headers);

        }

        public void dofinish(String url)
        {
            Intent i_reultado = new Intent();
            Bundle bundle = new Bundle();
            // These URL sets must match those in ShouldOverrideUrlLoading; a URL added only there
            // would reach dofinish and fall through both branches.
            if (url == "ioscalnonex://confirmado" || url == "calnonex://pedido-ok" || url == "calnonex://ingreso-no-seguro-ok" || url.Contains("loteriacalnonex.com/v1/pedidos/pago/ok/"))
            {
                if (!_finish)
                {
                    _finish = true;
                    List<CestaBD> cestas = new List<CestaBD>();
                    cestas = Constants.bdLocal.ObtenerCesta();
                    if (cestas != null && cestas.Count > 0)
                    {
                        AlertDialog.Builder builder = new AlertDialog.Builder(this);
                        AlertDialog alert = builder.Create();
                        alert.SetTitle("Ingreso realizado correctamente");

                        alert.SetMessage("Hay alguna jugada pendiente. ¿Quieres continuar con la jugada ? ");
                        alert.SetButton("Si", (c, ev) =>
                        {
                            // "Si" opens a new TPV_Virtual for the first stored basket URL and
                            // clears the basket. This screen then ends with Ok but without the
                            // extras of the no-basket path. The negative request code means no
                            // result is delivered back.
                            Intent intent = new Intent(this, typeof(TPV_Virtual));
                            intent.PutExtra("url", cestas[0].url);
                            intent.PutExtra("titulo", "Resumen compra");
                            Constants.bdLocal.BorrarCesta();
                            StartActivityForResult(intent, -1);

                            SetResult(Result.Ok, i_reultado);
                            Finish();


                        });
                        alert.SetButton2("No", (c, ev) =>
                        {
                            // "No" clears the basket and returns Canceled, even though the payment
                            // redirect was a success.
                            Constants.bdLocal.BorrarCesta();

                            SetResult(Result.Canceled, i_reultado);
                            Finish();
                        });

                        alert.Show();
                    }
                    else
                    {
                        // Without a pending basket, the result carries "actividad" set to "compra"
                        // and the juegoID extra.
                        i_reultado.PutExtra("actividad", "compra");
                        i_reultado.PutExtra("juegoID", _JuegoID);

                        SetResult(Result.Ok, i_reultado);
                        Finish();
                    }
                }
                else
                {
                    SetResult(Result.Ok, i_reultado);
                    Finish();
                }
            }
            else if (url == "ioscalnonex://volver" || url.Contains("pago/ko/") || url == "calnonex://pedido-ko" || url == "calnonex://ingreso-no-seguro-ko")
            {
                SetResult(Result.Canceled, i_reultado);
                Finish();
            }
            // Runs after either branch above. The client updates pagoRealizado only after dofinish
            // returns, so here it still holds the previous redirect's outcome. This block does not
            // call SetResult, so the result is whichever one was set earlier.
            if (_tipo == "rapida" && Constants.pagoRealizado)
            {
                bundle.PutString("juegoID", _JuegoID);
                bundle.PutString("actividad", "compra");
                i_reultado.PutExtras(bundle);
                Finish();
            }
        }

        public delegate void OnLinkSelectedHandler(string url);

        private class IngresarWebClient : WebViewClient
        {
            private OnLinkSelectedHandler linkSelected;

            public IngresarWebClient(OnLinkSelectedHandler handler)
            {
                this.linkSelected = handler;
            }
            /// <summary>
            ///     CAPTURAR EL LINK DE REDIRECCIÓN AL PAGO DE FORMA CORRECTA
            ///     Y AVISAR DE LOS RESULTADOS OKEY Y KO  
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                // Returning true stops the WebView from loading the intercepted URL itself.
                if (url == "ioscalnonex://confirmado" || url == "calnonex://pedido-ok" || url == "calnonex://ingreso-no-seguro-ok" || url.Contains("loteriacalnonex.com/v1/pedidos/pago/ok/"))
                {
                    linkSelected.Invoke(url);
                    Constants.pagoRealizado = true;
                    return true;
                }
                else if (url == "ioscalnonex://volver" || url.Contains("pago/ko/") || url == "calnonex://pedido-ko" || url == "calnonex://ingreso-no-seguro-ko")
                {
                    linkSelected.Invoke(url);

                    Constants.pagoRealizado = false;
                    return true;
                }
                // Unmatched URLs are loaded by the WebView itself.
                return false;
            }
        }

        

    }


}
