/*
 * Shows one draw result with six numbers, reintegro, complementario and joker. OnCreate reads the
 * draw id from the Intent and awaits JuegosService.ObtenerSorteo behind a progress dialog the user
 * cannot cancel. It then looks up each view, fills it from the result and binds premios to an
 * EscrutinioAdapter. The views are found only after the fetch, because nothing is written into
 * them before the data arrives.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SelviRel.Adapters;
using RalsaRex.Services;
using RalsaRex.Utils;

namespace SelviRel.Activities
{
    [Activity(Label = "ResultsPrimitiva", Theme = "@style/AppTheme")]
    public class ResultsPrimitiva : BaseActivity
    {
        /// <summary>
        /// Static and shared by every instance; each OnCreate replaces it with a fresh
        /// JuegosService.
        /// </summary>
        static IJuegosService _service;
        RalsaRex.Models.Resultados escrutinio;
        DateTime fecha;

        /// <summary>
        /// Public field, assigned only once the draw has been fetched.
        /// </summary>
        public ListView listView;

        EscrutinioAdapter escrutinioAdapter;

        /// <summary>
        /// async void: a failed fetch dismisses the dialog and closes the screen.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_results_primitiva);

            initToolBar();
            Window.DecorView.SetBackgroundColor(Color.White);

            // A missing sorteoID extra is passed on as the literal "Error" instead of ending the
            // screen here.
            string codigo_sorteo = Intent.GetStringExtra("sorteoID") ?? "Error";

            _service = new JuegosService();

            // A local rather than a field; it is dismissed on the null path and on the success
            // path.
            var pr = new ProgressDialog(this);
            pr.SetMessage("Obteniendo escrutinio");
            pr.SetCancelable(false);
            pr.Show();

            // A failed fetch closes the screen; a null fecha, numeros with fewer than six entries,
            // or a null valores_auxiliares throws below.
            escrutinio = await _service.ObtenerSorteo(codigo_sorteo);
            if (escrutinio == null)
            {
                pr.Dismiss();
                Finish();
                return;
            }
            // fecha feeds both title lines below.
            fecha = CalendarioUtils.ObtenerFechaDatetime(escrutinio.fecha);

            pr.Dismiss();

            TextView resultadoTitulo = FindViewById<TextView>(Resource.Id.resultados_titulo);
            // Example: day 12, month 10, year 2020 gives "Sorteo 12 de " + ObtenerMesEntero(10) +
            // " de 2020"; the second title puts ObtenerDiaSemanaEntero of the weekday and a comma
            // in front.
            resultadoTitulo.Text = "Sorteo " + fecha.Day.ToString() + " de "
                + CalendarioUtils.ObtenerMesEntero(fecha.Month)
                + " de " + fecha.Year.ToString();

            TextView resultadoTitulo2 = FindViewById<TextView>(Resource.Id.resultados_titulo2);
            resultadoTitulo2.Text = CalendarioUtils.ObtenerDiaSemanaEntero(fecha.DayOfWeek) + ", " +
                fecha.Day.ToString() + " de " + CalendarioUtils.ObtenerMesEntero(fecha.Month) + " de " + fecha.Year.ToString();

            TextView combination1 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion1);
            // numeros indices 0 to 5 map in order to the six combination views; entries past index
            // 5 are not shown.
            combination1.Text = escrutinio.numeros[0];

            TextView combination2 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion2);
            combination2.Text = escrutinio.numeros[1];

            TextView combination3 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion3);
            combination3.Text = escrutinio.numeros[2];

            TextView combination4 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion4);
            combination4.Text = escrutinio.numeros[3];

            TextView combination5 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion5);
            combination5.Text = escrutinio.numeros[4];

            TextView combination6 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion6);
            combination6.Text = escrutinio.numeros[5];

            TextView combinationR = FindViewById<TextView>(Resource.Id.resultados_splcombinacionreintegro);
            combinationR.Text = escrutinio.valores_auxiliares.reintegro;

            TextView combinationC = FindViewById<TextView>(Resource.Id.resultados_splcombinacioncomplementario);
            combinationC.Text = escrutinio.valores_auxiliares.complementario;

            TextView combinationJ = FindViewById<TextView>(Resource.Id.resultados_splcombinacionj);
            // joker is filled here as well, the one auxiliary value the Bonoloto screen does not
            // display.
            combinationJ.Text = escrutinio.valores_auxiliares.joker;

            listView = FindViewById<ListView>(Resource.Id.estados_juego_listview);
            // The third argument is 4 here; the adapter alone decides what it means.
            escrutinioAdapter = new EscrutinioAdapter(this, escrutinio.premios, 4);
            listView.Adapter = escrutinioAdapter;

        }
    }
}
