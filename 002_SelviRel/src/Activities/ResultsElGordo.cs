/*
 * Shows one draw's result, identified by the "sorteoID" intent extra, in the resultados_el_gordo
 * layout. OnCreate blocks the screen with a non-cancelable progress dialog and awaits
 * JuegosService.ObtenerSorteo. It then fills two date titles, five numbers, the clave value and
 * the prize list through EscrutinioAdapter. A null result closes the screen. Because OnCreate is
 * async void, the activity lifecycle carries on while the fetch is pending.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using SelviRel.Adapters;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using System;

namespace SelviRel.Activities
{

    [Activity(Label = "ResultsElGordo", Theme = "@style/AppTheme")]
    public class ResultsElGordo : BaseActivity
    {
        static IJuegosService _service;

        Resultados escrutinio;
        ListView listView;

        DateTime fecha;
        EscrutinioAdapter escrutinioAdapter;
        ProgressDialog pr;

        private TextView resultadoTitulo;
        private TextView resultadosCombinacion1;
        private TextView resultadosCombinacion2;
        private TextView resultadosCombinacion3;
        private TextView resultadosCombinacion4;
        private TextView resultadosCombinacion5;
        private TextView resultadosCombinacionC;

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.resultados_el_gordo);
            initToolBar();

            Window.DecorView.SetBackgroundColor(Android.Graphics.Color.White);

            _service = new JuegosService();
            pr = new ProgressDialog(this);
            // A missing extra becomes the literal "Error", which is still passed to ObtenerSorteo
            // as the id.
            string sorteoId = Intent.GetStringExtra("sorteoID") ?? "Error";

            resultadoTitulo = FindViewById<TextView>(Resource.Id.el_gordo_sorteo_titulo_1);
            resultadosCombinacion1 = FindViewById<TextView>(Resource.Id.resu_gordo_cifra_1a);
            resultadosCombinacion2 = FindViewById<TextView>(Resource.Id.resu_gordo_cifra_2a);
            resultadosCombinacion3 = FindViewById<TextView>(Resource.Id.resu_gordo_cifra_3a);
            resultadosCombinacion4 = FindViewById<TextView>(Resource.Id.resu_gordo_cifra_4a);
            resultadosCombinacion5 = FindViewById<TextView>(Resource.Id.resu_gordo_cifra_5a);
            resultadosCombinacionC = FindViewById<TextView>(Resource.Id.resu_gordo_cifra_clave);
            listView = FindViewById<ListView>(Resource.Id.escrutinio_listview);

            pr.SetMessage("Obteniendo escrutinio");
            pr.SetCancelable(false);
            pr.Show();

            escrutinio = await _service.ObtenerSorteo(sorteoId);

            // Dismissed before the null check so the dialog closes on both paths.
            pr.Dismiss();

            if (escrutinio != null)
            {
                fecha = CalendarioUtils.ObtenerFechaDatetime(escrutinio.fecha);

                // Titles read "Sorteo <day> de <month name> de <year>" and "<weekday>, <day> de
                // <month name> de <year>", with the names supplied by CalendarioUtils.
                FindViewById<TextView>(Resource.Id.el_gordo_sorteo_titulo_1).Text = "Sorteo " + fecha.Day.ToString() + " de " + CalendarioUtils.ObtenerMesEntero(fecha.Month) + " de " + fecha.Year.ToString();
                FindViewById<TextView>(Resource.Id.el_gordo_sorteo_titulo_2).Text = CalendarioUtils.ObtenerDiaSemanaEntero(fecha.DayOfWeek) + ", " + fecha.Day.ToString() + " de " + CalendarioUtils.ObtenerMesEntero(fecha.Month) + " de " + fecha.Year.ToString();

                // COMBINACIÓN GANADORA
                if (escrutinio.numeros.Count >= 5 && escrutinio.valores_auxiliares != null)
                {
                    // This block needs at least five numbers and a non-null valores_auxiliares.
                    // Otherwise Finish is called, but execution still continues to the adapter
                    // binding below.
                    resultadosCombinacion1.Text = escrutinio.numeros[0];
                    resultadosCombinacion2.Text = escrutinio.numeros[1];
                    resultadosCombinacion3.Text = escrutinio.numeros[2];
                    resultadosCombinacion4.Text = escrutinio.numeros[3];
                    resultadosCombinacion5.Text = escrutinio.numeros[4];
                    resultadosCombinacionC.Text = escrutinio.valores_auxiliares.clave;
                }
                else
                {
                    Finish();
                }

                // The adapter gets the prize list and a third argument of 5, where
                // ResultsEuromillones passes 3.
                escrutinioAdapter = new EscrutinioAdapter(this, escrutinio.premios, 5);
                listView.Adapter = escrutinioAdapter;

            }
            else
            {
                Finish();
            }
        }
    }
}
