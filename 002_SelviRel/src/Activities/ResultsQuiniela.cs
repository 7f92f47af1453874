/*
 * Shows one draw result made of single values and paired values. OnCreate reads the draw id from
 * the Intent and awaits JuegosService.ObtenerSorteo behind a progress dialog the user cannot
 * cancel. It then fills the two date titles, the numeros views and the Partidos lines, reveals the
 * combination block and binds premios to an EscrutinioAdapter. No list lengths are checked before
 * the index reads, so a shorter result throws partway through filling the screen.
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
    [Activity(Label = "ResultsQuiniela", Theme = "@style/AppTheme")]
    public class ResultsQuiniela : BaseActivity
    {
        /// <summary>
        /// Static and shared by every instance; each OnCreate replaces it with a fresh
        /// JuegosService.
        /// </summary>
        static IJuegosService _service;

        RalsaRex.Models.Resultados escrutinio;
        DateTime fecha;

        /// <summary>
        /// Public field, assigned only after the draw has been fetched and the other views filled.
        /// </summary>
        public ListView listView;

        EscrutinioAdapter escrutinioAdapter;

        /// <summary>
        /// async void: the awaited fetch resumes on the UI thread; if the fetch fails, the dialog
        /// is dismissed and the screen is closed.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_results_quiniela);

            initToolBar();
            Window.DecorView.SetBackgroundColor(Color.White);

            // A missing sorteoID extra is passed on as the literal "Error" rather than ending the
            // screen here.
            string codigo_sorteo = Intent.GetStringExtra("sorteoID") ?? "Error";

            _service = new JuegosService();

            // A local dialog; it is dismissed on the null path and again on the success path.
            var pr = new ProgressDialog(this);
            pr.SetMessage("Obteniendo escrutinio");
            pr.SetCancelable(false);
            pr.Show();

            // A failed fetch dismisses the dialog and closes the screen; a null fecha fails on the
            // line after.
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
            // Example: day 4, month 6, year 2022 gives "Sorteo 4 de " + ObtenerMesEntero(6) + " de
            // 2022"; the second title puts the weekday text and a comma in front of the same
            // parts.
            resultadoTitulo.Text = "Sorteo " + fecha.Day.ToString() + " de "
                + CalendarioUtils.ObtenerMesEntero(fecha.Month)
                + " de " + fecha.Year.ToString();

            TextView resultadoTitulo2 = FindViewById<TextView>(Resource.Id.resultados_titulo2);
            resultadoTitulo2.Text = CalendarioUtils.ObtenerDiaSemanaEntero(fecha.DayOfWeek) + ", " +
                fecha.Day.ToString() + " de " + CalendarioUtils.ObtenerMesEntero(fecha.Month) + " de " + fecha.Year.ToString();


            // numeros indices 0 to 8 go to the nine splcombinacion views, and 9 to 13 go to the
            // five quinielacombinacion views. Indices 14 and 15 go to the two pleno15 views, so at
            // least sixteen entries are read.
            TextView n1 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion1);
            n1.Text = escrutinio.numeros[0];

            TextView n2 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion2);
            n2.Text = escrutinio.numeros[1];

            TextView n3 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion3);
            n3.Text = escrutinio.numeros[2];

            TextView n4 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion4);
            n4.Text = escrutinio.numeros[3];

            TextView n5 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion5);
            n5.Text = escrutinio.numeros[4];

            TextView n6 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion6);
            n6.Text = escrutinio.numeros[5];

            TextView n7 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion7);
            n7.Text = escrutinio.numeros[6];

            TextView n8 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion8);
            n8.Text = escrutinio.numeros[7];

            TextView n9 = FindViewById<TextView>(Resource.Id.resultados_splcombinacion9);
            n9.Text = escrutinio.numeros[8];

            TextView n10 = FindViewById<TextView>(Resource.Id.resultados_quinielacombinacion1);
            n10.Text = escrutinio.numeros[9];

            TextView n11 = FindViewById<TextView>(Resource.Id.resultados_quinielacombinacion2);
            n11.Text = escrutinio.numeros[10];

            TextView n12 = FindViewById<TextView>(Resource.Id.resultados_quinielacombinacion3);
            n12.Text = escrutinio.numeros[11];

            TextView n13 = FindViewById<TextView>(Resource.Id.resultados_quinielacombinacion4);
            n13.Text = escrutinio.numeros[12];

            TextView n14 = FindViewById<TextView>(Resource.Id.resultados_quinielacombinacion5);
            n14.Text = escrutinio.numeros[13];

            // Indices 14 and 15 are the last numeros read, each into its own pleno15 view.
            TextView pleno15_1 = FindViewById<TextView>(Resource.Id.resultados_pleno15_1);
            pleno15_1.Text = escrutinio.numeros[14];
            TextView pleno15_2 = FindViewById<TextView>(Resource.Id.resultados_pleno15_2);
            pleno15_2.Text = escrutinio.numeros[15];

            TextView partido1 = FindViewById<TextView>(Resource.Id.res_resultados_partido1);
            // Each entry is shown as its first two items joined with " - ", so {"2", "1"} shows "2
            // - 1". Every entry must hold at least two items, and any extra items are ignored.
            partido1.Text = escrutinio.Partidos[0][0] + " - " + escrutinio.Partidos[0][1];

            TextView partido2 = FindViewById<TextView>(Resource.Id.res_resultados_partido2);
            partido2.Text = escrutinio.Partidos[1][0] + " - " + escrutinio.Partidos[1][1];

            TextView partido3 = FindViewById<TextView>(Resource.Id.res_resultados_partido3);
            partido3.Text = escrutinio.Partidos[2][0] + " - " + escrutinio.Partidos[2][1];

            TextView partido4 = FindViewById<TextView>(Resource.Id.res_resultados_partido4);
            partido4.Text = escrutinio.Partidos[3][0] + " - " + escrutinio.Partidos[3][1];

            TextView partido5 = FindViewById<TextView>(Resource.Id.res_resultados_partido5);
            partido5.Text = escrutinio.Partidos[4][0] + " - " + escrutinio.Partidos[4][1];

            TextView partido6 = FindViewById<TextView>(Resource.Id.res_resultados_partido6);
            partido6.Text = escrutinio.Partidos[5][0] + " - " + escrutinio.Partidos[5][1];

            TextView partido7 = FindViewById<TextView>(Resource.Id.res_resultados_partido7);
            partido7.Text = escrutinio.Partidos[6][0] + " - " + escrutinio.Partidos[6][1];

            TextView partido8 = FindViewById<TextView>(Resource.Id.res_resultados_partido8);
            partido8.Text = escrutinio.Partidos[7][0] + " - " + escrutinio.Partidos[7][1];

            TextView partido9 = FindViewById<TextView>(Resource.Id.res_resultados_partido9);
            partido9.Text = escrutinio.Partidos[8][0] + " - " + escrutinio.Partidos[8][1];

            // Partidos indices 9 to 14 go to the six res_resultados_quiniela_partido views, after
            // indices 0 to 8 filled the nine res_resultados_partido views; fifteen entries are
            // read in all.
            TextView partido10 = FindViewById<TextView>(Resource.Id.res_resultados_quiniela_partido1);
            partido10.Text = escrutinio.Partidos[9][0] + " - " + escrutinio.Partidos[9][1];

            TextView partido11 = FindViewById<TextView>(Resource.Id.res_resultados_quiniela_partido2);
            partido11.Text = escrutinio.Partidos[10][0] + " - " + escrutinio.Partidos[10][1];

            TextView partido12 = FindViewById<TextView>(Resource.Id.res_resultados_quiniela_partido3);
            partido12.Text = escrutinio.Partidos[11][0] + " - " + escrutinio.Partidos[11][1];

            TextView partido13 = FindViewById<TextView>(Resource.Id.res_resultados_quiniela_partido4);
            partido13.Text = escrutinio.Partidos[12][0] + " - " + escrutinio.Partidos[12][1];

            TextView partido14 = FindViewById<TextView>(Resource.Id.res_resultados_quiniela_partido5);
            partido14.Text = escrutinio.Partidos[13][0] + " - " + escrutinio.Partidos[13][1];

            TextView partido15 = FindViewById<TextView>(Resource.Id.res_resultados_quiniela_partido6);
            partido15.Text = escrutinio.Partidos[14][0] + " - " + escrutinio.Partidos[14][1];


            // The combination block is made visible only after all its fields are filled; the
            // layout id is used as it stands.
            LinearLayout comienzo = FindViewById<LinearLayout>(Resource.Id.resultados_combinaci贸n);
            comienzo.Visibility = ViewStates.Visible;

            listView = FindViewById<ListView>(Resource.Id.estados_juego_listview);
            // 11 is this screen's third argument to EscrutinioAdapter, against 1 and 4 on the
            // other result screens.
            escrutinioAdapter = new EscrutinioAdapter(this, escrutinio.premios, 11);
            listView.Adapter = escrutinioAdapter;

        }

    }
}
