/*
 * Shows a Euromillones draw identified by the "sorteoID" extra, using the same fetch-then-render
 * flow as ResultsElGordo. A blocking progress dialog stays up while JuegosService.ObtenerSorteo
 * runs, and a null result calls Finish. Otherwise the screen shows date titles, five numbers, two
 * estrellas, the prize list and an optional extra number row. Unlike ResultsElGordo, the null case
 * returns early, so nothing below it runs.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using SelviRel.Adapters;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;

namespace SelviRel.Activities
{

    [Activity(Label = "ResultsEuromillones", Theme = "@style/AppTheme")]
    public class ResultsEuromillones : BaseActivity
    {
        static IJuegosService _service;

        Resultados escrutinio;

        DateTime fecha;

        public ListView listView;
        EscrutinioAdapter escrutinioAdapter;
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.resultados_euromillones);
            initToolBar();

            Window.DecorView.SetBackgroundColor(Android.Graphics.Color.White);
            // A missing extra becomes "Error", which is still sent as the draw id.
            string sorteoId = Intent.GetStringExtra("sorteoID") ?? "Error";
            _service = new JuegosService();

            ProgressDialog pr = new ProgressDialog(this);
            pr.SetMessage("Obteniendo escrutinio");
            pr.SetCancelable(false);
            pr.Show();

            escrutinio = await _service.ObtenerSorteo(sorteoId);
            if (escrutinio == null)
            {
                pr.Dismiss();
                Finish();
                return;
            }
            fecha = CalendarioUtils.ObtenerFechaDatetime(escrutinio.fecha);
            pr.Dismiss();

            FindViewById<TextView>(Resource.Id.resultados_euromillones_sorteo_titulo_1).Text = "Sorteo " + fecha.Day.ToString() + " de " + CalendarioUtils.ObtenerMesEntero(fecha.Month) + " de " + fecha.Year.ToString();
            FindViewById<TextView>(Resource.Id.resultados_euromillones_sorteo_titulo_2).Text = CalendarioUtils.ObtenerDiaSemanaEntero(fecha.DayOfWeek) + ", " + fecha.Day.ToString() + " de " + CalendarioUtils.ObtenerMesEntero(fecha.Month) + " de " + fecha.Year.ToString();

            // No count or null checks are made here: numeros needs at least five entries and
            // valores_auxiliares must be non-null for the assignments below.
            FindViewById<TextView>(Resource.Id.resu_euro_cifra_1a).Text = escrutinio.numeros[0];
            FindViewById<TextView>(Resource.Id.resu_euro_cifra_2a).Text = escrutinio.numeros[1];
            FindViewById<TextView>(Resource.Id.resu_euro_cifra_3a).Text = escrutinio.numeros[2];
            FindViewById<TextView>(Resource.Id.resu_euro_cifra_4a).Text = escrutinio.numeros[3];
            FindViewById<TextView>(Resource.Id.resu_euro_cifra_5a).Text = escrutinio.numeros[4];

            // ESTRELLAS
            FindViewById<TextView>(Resource.Id.resu_euro_cifra_1b).Text = escrutinio.valores_auxiliares.estrella_1;
            FindViewById<TextView>(Resource.Id.resu_euro_cifra_2b).Text = escrutinio.valores_auxiliares.estrella_2;

            // SORTEO
            listView = FindViewById<ListView>(Resource.Id.escrutinio_listview);
            // The third argument is 3 here, where ResultsElGordo passes 5.
            escrutinioAdapter = new EscrutinioAdapter(this, escrutinio.premios, 3);
            listView.Adapter = escrutinioAdapter;




            // Fallback order: the first number of SorteosRelacionados.El_Millon, else the first of
            // Lluvia_Millones, else JuegoUtils.obtenerElMillon(escrutinio). A related draw is used
            // only when it and its Numeros list are non-null and Numeros is non-empty; for
            // example, El_Millon with an empty list falls through to Lluvia_Millones.
            string elmillon = escrutinio.SorteosRelacionados != null && escrutinio.SorteosRelacionados.El_Millon != null && escrutinio.SorteosRelacionados.El_Millon.Numeros != null && escrutinio.SorteosRelacionados.El_Millon.Numeros.Count > 0 ?
                escrutinio.SorteosRelacionados.El_Millon.Numeros[0] :
                (escrutinio.SorteosRelacionados != null && escrutinio.SorteosRelacionados.Lluvia_Millones != null && escrutinio.SorteosRelacionados.Lluvia_Millones.Numeros != null && escrutinio.SorteosRelacionados.Lluvia_Millones.Numeros.Count > 0 ?
                escrutinio.SorteosRelacionados.Lluvia_Millones.Numeros[0] : JuegoUtils.obtenerElMillon(escrutinio));
            // EL MILLON

            if (!string.IsNullOrEmpty(elmillon))
            {
                // The row is shown only for a non-empty value and set to Gone otherwise, so its
                // layout default never decides visibility.
                FindViewById<LinearLayout>(Resource.Id.resu_euro_7).Visibility = Android.Views.ViewStates.Visible;
                FindViewById<TextView>(Resource.Id.resu_euro_8).Text = elmillon;
            }
            else
            {
                FindViewById<LinearLayout>(Resource.Id.resu_euro_7).Visibility = Android.Views.ViewStates.Gone;
            }
        }
    }
}
