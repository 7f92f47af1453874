/*
 * Shows one draw result. OnCreate reads the draw id from the launching Intent and fetches the draw
 * through JuegosService while a progress dialog the user cannot cancel is up. It then fills the
 * two date titles, six number views, reintegro and complementario, and binds the premios list to
 * an EscrutinioAdapter. A null result, or one without six numbers and auxiliary values, closes the
 * screen. All work happens in the single async OnCreate, so the view fields are found before the
 * await and filled after it.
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
    [Activity(Label = "ResultsBonoloto", Theme = "@style/AppTheme")]
    public class ResultsBonoloto : BaseActivity
    {
        /// <summary>
        /// Static, so a single instance is shared by every ResultsBonoloto; each OnCreate replaces
        /// it with a new JuegosService.
        /// </summary>
        static IJuegosService _service;
        /// <summary>
        /// The fetched draw; it stays null when the service returns nothing.
        /// </summary>
        RalsaRex.Models.Resultados escrutinio;
        /// <summary>
        /// Set only when escrutinio is non-null, and read only in that same branch.
        /// </summary>
        DateTime fecha;

        private ListView listView;

        EscrutinioAdapter escrutinioAdapter;

        ProgressDialog pr;

        TextView resultadoTitulo;
        TextView resultadoTitulo2;

        TextView resultadosCombinacion1;
        TextView resultadosCombinacion2;
        TextView resultadosCombinacion3;
        TextView resultadosCombinacion4;
        TextView resultadosCombinacion5;
        TextView resultadosCombinacion6;
        TextView resultadosCombinacionR;
        TextView resultadosCombinacionC;

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_results_bonoloto);
            

            initToolBar();
            Window.DecorView.SetBackgroundColor(Color.White);

            _service = new JuegosService();


            pr = new ProgressDialog(this);

            resultadoTitulo = FindViewById<TextView>(Resource.Id.resultados_titulo);
            resultadoTitulo2 = FindViewById<TextView>(Resource.Id.resultados_titulo2);

            resultadosCombinacion1 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion1);
            resultadosCombinacion2 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion2);
            resultadosCombinacion3 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion3);
            resultadosCombinacion4 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion4);
            resultadosCombinacion5 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion5);
            resultadosCombinacion6 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion6);
            resultadosCombinacionR = FindViewById<TextView>(Resource.Id.resultados_splcombinacionreintegro);
            resultadosCombinacionC = FindViewById<TextView>(Resource.Id.resultados_splcombinacioncomplementario);

            listView = FindViewById<ListView>(Resource.Id.estados_juego_listview);

            // A missing extra becomes the literal "Error", which is still passed to the service as
            // the draw id instead of ending the screen here.
            string codigo_sorteo = Intent.GetStringExtra("sorteoID") ?? "Error";

            pr.SetMessage("Obteniendo escrutinio");
            pr.SetCancelable(false);
            pr.Show();

            escrutinio = await _service.ObtenerSorteo(codigo_sorteo);
            if (escrutinio != null)
                fecha = CalendarioUtils.ObtenerFechaDatetime(escrutinio.fecha);

            // Reached on both outcomes of the fetch, so the dialog is closed before either Finish
            // or the views are filled.
            pr.Dismiss();

            if (escrutinio != null)
            {
                // Example: a fecha of day 7, month 3, year 2021 gives "Sorteo 7 de " +
                // ObtenerMesEntero(3) + " de 2021"; the second title adds the
                // ObtenerDiaSemanaEntero text and a comma in front.
                resultadoTitulo.Text = "Sorteo " + fecha.Day.ToString() + " de "
               + CalendarioUtils.ObtenerMesEntero(fecha.Month)
               + " de " + fecha.Year.ToString();

                resultadoTitulo2.Text = CalendarioUtils.ObtenerDiaSemanaEntero(fecha.DayOfWeek) + ", " +
                    fecha.Day.ToString() + " de " + CalendarioUtils.ObtenerMesEntero(fecha.Month) + " de " + fecha.Year.ToString();

                // Guards the index reads below: numeros must hold indices 0 to 5 and
                // valores_auxiliares must exist. Entries past index 5 are ignored.
                if (escrutinio.numeros.Count >= 6 && escrutinio.valores_auxiliares != null)
                {
                    resultadosCombinacion1.Text = escrutinio.numeros[0];
                    resultadosCombinacion2.Text = escrutinio.numeros[1];
                    resultadosCombinacion3.Text = escrutinio.numeros[2];
                    resultadosCombinacion4.Text = escrutinio.numeros[3];
                    resultadosCombinacion5.Text = escrutinio.numeros[4];
                    resultadosCombinacion6.Text = escrutinio.numeros[5];
                    resultadosCombinacionR.Text = escrutinio.valores_auxiliares.reintegro;
                    resultadosCombinacionC.Text = escrutinio.valores_auxiliares.complementario;
                }
                else
                {
                    // Finish only schedules the close; the method carries on and still binds the
                    // adapter below.
                    Finish();
                }

                // The third argument is 1 here, against 4 in ResultsPrimitiva and 11 in
                // ResultsQuiniela.
                escrutinioAdapter = new EscrutinioAdapter(this,
                    escrutinio.premios, 1);
                listView.Adapter = escrutinioAdapter;
            }
            else
            {
                Finish();
            }

        }
    }
}
