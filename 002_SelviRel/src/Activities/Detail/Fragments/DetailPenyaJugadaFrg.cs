/*
 * A fragment that shows one peña play. It inflates the sorteo detail layout, logs a page view and
 * reads sorteoID, jugada and invitacionID from its arguments, with each missing key becoming
 * "Error". When a play JSON is passed, it is deserialized and drawn at once. Otherwise the user's
 * participations are fetched behind a non-cancelable progress dialog, and the most recently
 * created one is drawn if the fragment is still attached. Drawing fills the product image, title,
 * prenombre and a WebView from the play's grupo.producto, looking views up in fragmentView.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Request;
using CalnoNex.Models;
using SelviRel.utils;
using RalsaRex.Services;
using RalsaRex.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SelviRel.Activities.Detail.Fragments
{
    public class DetailPenyaJugadaFrg : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// The play being shown. It is set either from the "jugada" argument or by the fetch, and
        /// must be non-null before DibujarPenya runs.
        /// </summary>
        JugadaPenya jugada;
        Android.Webkit.WebView _webView;
        TextView textHtml;

        ImageView _imagenPenya;
        UsuarioService _service;

        //Pasamos de la lista 
        string sorteoID;
        string jugadaJSON;
        string invitacionJSON;

        /// <summary>
        /// The inflated root, assigned in OnCreateView. DibujarPenya finds all its views through
        /// it.
        /// </summary>
        public View fragmentView;

        public static DetailPenyaJugadaFrg newInstance()
        {
            DetailPenyaJugadaFrg detailFrg = new DetailPenyaJugadaFrg();
            return detailFrg;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _service = new UsuarioService();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            fragmentView = inflater.Inflate(Resource.Layout.fragment_detail_sorteo, container, false);
            GASConnect.GetGASInstance().Track_App_Page("Detalle PenyaJugada");
            Bundle args = this.Arguments;

            if (args != null)
            {
                // "Error" marks a missing key. When Arguments is null, these fields keep their
                // null defaults and the fetch branch below is not taken.
                sorteoID = args.GetString("sorteoID") != null ? args.GetString("sorteoID") : "Error";
                jugadaJSON = args.GetString("jugada") != null ? args.GetString("jugada") : "Error";
                invitacionJSON = args.GetString("invitacionID") != null ? args.GetString("invitacionID") : "Error";
            }

            if (jugadaJSON == "Error")
            {
                // The call is not awaited, so the empty layout is returned first and filled in
                // once the participations arrive.
                ObtenerJugadaPenyaAsync();
            }
            else
            {
                jugada = RalsaRex.Utils.JSON.DeserializeJugadaPenyaJSON(jugadaJSON);
                DibujarPenya();
            }

            return fragmentView;
        }

        private void DibujarPenya()
        {
            _imagenPenya = fragmentView.FindViewById<ImageView>(Resource.Id.detail_sorteo_imagen);
            // This reads jugada.grupo.producto before the null checks below, and yields null when
            // either is missing.
            string FichaHTML = jugada.grupo?.producto?.app_detalle_jugada;

            //Pasamos el nombre del premio y la imagen del producto gratuito
            string titulo = "";
            string prenombre = "";
            // This fallback base URL is the host URL with "android/" removed. When the product has
            // files, the first file's path and name are appended to this same base.
            string urlImagenProducto = ApiUtils.GetHostURL().Replace("android/", "");

            // Title and prenombre stay empty unless the product has at least one file, and only
            // ficheros[0] is used.
            if (jugada.grupo != null && jugada.grupo.producto != null && jugada.grupo.producto.ficheros != null && jugada.grupo.producto.ficheros.Count > 0)
            {
                titulo = jugada.grupo.producto.nombre;
                prenombre = jugada.grupo.producto.app_prenombre;
                urlImagenProducto = ApiUtils.GetHostURL().Replace("android/", "") + jugada.grupo.producto.ficheros[0].path + jugada.grupo.producto.ficheros[0].nombre;
            }

            Glide.With(this).Load(urlImagenProducto).Apply(RequestOptions.CircleCropTransform()).Into(_imagenPenya);

            TextView txtTitulo = fragmentView.FindViewById<TextView>(Resource.Id.detailsorteo_nombre);
            txtTitulo.Text = titulo;

            TextView txtPrenombre = fragmentView.FindViewById<TextView>(Resource.Id.detail_sorteo_prenombre);
            txtPrenombre.Text = prenombre;
            _webView = fragmentView.FindViewById<Android.Webkit.WebView>(Resource.Id.summary_content);
            _webView.Settings.JavaScriptEnabled = true;
            _webView.SetWebViewClient(new HelloWebViewClient());
            // The product HTML is loaded with JavaScript enabled, and HelloWebViewClient is
            // installed as the page's WebViewClient.
            _webView.LoadData(FichaHTML, "text/html; charset=utf-8", null);
        }


        private async void ObtenerJugadaPenyaAsync()
        {
            var pr = new ProgressDialog(this.Activity);
            pr.SetMessage("Obteniendo boleto");
            pr.SetCancelable(false);
            _service = new UsuarioService();
            pr.Show();

            // On a null or empty list, the dialog is dismissed and nothing is drawn.
            List<JugadaPenya> listJugada = await _service.ObtenerParticipaciones();
            if (listJugada == null || listJugada.Count == 0)
            {
                pr.Dismiss();
                return;
            }
            //Buscamos la participación en base a la fecha
            int index = 0;
            //Fecha inicial anterior a cualquier participación, válida para comparar.
            DateTime biggestDate = DateTime.ParseExact("1700-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);

            // Keeps the index of the latest creado_el. Because the comparison is strict, ties keep
            // the earliest index; for times T1 < T2 = T3 at indexes 0, 1 and 2, index 1 wins.
            // ParseExact throws if a value does not match the format.
            for (int i = 0; i < listJugada.Count; i++)
            {
                DateTime tempDate = (DateTime.ParseExact(listJugada[i].creado_el, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                if (tempDate > biggestDate)
                {
                    biggestDate = tempDate;
                    index = i;
                }
            }
            //Asignamos la peña más reciente
            jugada = listJugada[index];

            pr.Dismiss();
            // After the await, the fragment may be detached or its view destroyed, so drawing is
            // skipped in that case.
            if (!IsAdded || View == null)
            {
                return;
            }
            DibujarPenya();
        }
    }
}
