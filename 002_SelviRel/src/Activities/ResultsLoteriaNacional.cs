/*
 * Shows a Lotería Nacional draw identified by the "sorteoID" extra, using the same fetch-or-finish
 * flow as the other result screens. It then shows the first, second and optional third prize
 * numbers with their series amounts, the reintegro digits, and the four-, three- and two-digit
 * terminations. Each group is joined into one padded string for a single TextView. Prize amounts
 * come from fixed positions of premios_loteria_nacional; the highest index used is 25, so that
 * list needs at least 26 entries.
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
    [Activity(Label = "ResultsLoteriaNacional", Theme = "@style/AppTheme")]
    public class ResultsLoteriaNacional : BaseActivity
    {
        static IJuegosService _service;

        Resultados escrutinio;

        DateTime fecha;

        public ListView listView;
        EscrutinioAdapter escrutinioAdapter;
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.resultados_loteria_nacional);
            initToolBar();

            Window.DecorView.SetBackgroundColor(Android.Graphics.Color.White);
            string sorteoId = Intent.GetStringExtra("sorteoID") ?? "Error";
            _service = new JuegosService();

            ProgressDialog pr = new ProgressDialog(this);
            pr.SetMessage("Obteniendo escrutinio");
            pr.SetCancelable(false);
            pr.Show();

            // A failed fetch leaves escrutinio null, which closes the screen.
            escrutinio = await _service.ObtenerSorteo(sorteoId);
            if (escrutinio == null)
            {
                pr.Dismiss();
                Finish();
                return;
            }
            fecha = CalendarioUtils.ObtenerFechaDatetime(escrutinio.fecha);
            pr.Dismiss();

            FindViewById<TextView>(Resource.Id.resultados_loteria_sorteo_titulo_1).Text = "Sorteo " + fecha.Day.ToString() + " de " + CalendarioUtils.ObtenerMesEntero(fecha.Month) + " de " + fecha.Year.ToString();
            FindViewById<TextView>(Resource.Id.resultados_loteria_sorteo_titulo_2).Text = CalendarioUtils.ObtenerDiaSemanaEntero(fecha.DayOfWeek) + ", " + fecha.Day.ToString() + " de " + CalendarioUtils.ObtenerMesEntero(fecha.Month) + " de " + fecha.Year.ToString();

            var imagenes = JuegoUtils.obtenerPortadaResultadoLoteriaNacional(escrutinio);

            FindViewById<TextView>(Resource.Id.resu_lot_2).Text = escrutinio.valores_auxiliares.premio1_loteria;
            // Series amounts use positions 1, 8 and 15 for the three main prizes, each followed by
            // " € a la serie".
            FindViewById<TextView>(Resource.Id.resu_lot_2a).Text = escrutinio.premios_loteria_nacional[1].PremioBillete + " € a la serie";

            FindViewById<TextView>(Resource.Id.resu_lot_3).Text = escrutinio.valores_auxiliares.premio2_loteria;
            FindViewById<TextView>(Resource.Id.resu_lot_3a).Text = escrutinio.premios_loteria_nacional[8].PremioBillete + " € a la serie";

            // The third prize is written only when premio3_loteria is not the empty string;
            // otherwise its two views keep their layout text.
            if (escrutinio.valores_auxiliares.premio3_loteria != "")
            {
                FindViewById<TextView>(Resource.Id.resu_lot_4).Text = escrutinio.valores_auxiliares.premio3_loteria;
                FindViewById<TextView>(Resource.Id.resu_lot_4a).Text = escrutinio.premios_loteria_nacional[15].PremioBillete + " € a la serie";
            }

            // Los cuatro primeros reintegros, los obtenemos y los decompomemos
            string resu_int = "";
            // Reads keys "1" to "4" of Reintegros and keeps the first character of each non-empty
            // value, followed by two spaces; for example, values "3" and "7" for keys 1 and 2 give
            // "3  7  ".
            for (int i = 1; i < 5; i++)
            {
                    if(escrutinio.valores_auxiliares.Reintegros != null)
                    if (escrutinio.valores_auxiliares.Reintegros[i.ToString()] != string.Empty)
                    {
                        resu_int += escrutinio.valores_auxiliares.Reintegros[i.ToString()][0].ToString() + "  ";
                    }
            }

            // Adds the last digit of the first prize unless it already appears anywhere in the
            // string. For example, first prize "12345" with "3  7  " appends "5", while "3  5  "
            // stays as it is. premio1_loteria must be non-empty for the index to be valid.
            if (!resu_int.Contains(escrutinio.valores_auxiliares.premio1_loteria[escrutinio.valores_auxiliares.premio1_loteria.Length - 1].ToString()))
            {
                resu_int += escrutinio.valores_auxiliares.premio1_loteria[escrutinio.valores_auxiliares.premio1_loteria.Length - 1].ToString();
            }

            FindViewById<TextView>(Resource.Id.resu_lot_5).Text = resu_int;
            // The reintegro amount comes from position 25; the termination groups below use 22, 23
            // and 24.
            FindViewById<TextView>(Resource.Id.resu_lot_5a).Text = escrutinio.premios_loteria_nacional[25].PremioBillete + "€";

            // Cuatro Cifras //
            var res_4_cifras = new System.Collections.Generic.List<string>();
            // Keys "1" to "8" of Terminaciones["4"]: empty values are skipped, four-character
            // values are kept, and any other length gets one leading zero, so "123" becomes
            // "0123".
            for (int i = 1; i < 9; i++)
            {
                    if (escrutinio.valores_auxiliares.Terminaciones != null) {
                        if (escrutinio.valores_auxiliares.Terminaciones["4"][i.ToString()].Length != 0)
                        {
                            if (escrutinio.valores_auxiliares.Terminaciones["4"][i.ToString()].Length == 4)
                            {
                                res_4_cifras.Add(escrutinio.valores_auxiliares.Terminaciones["4"][i.ToString()]);
                            }
                            else
                            {
                                res_4_cifras.Add("0" + escrutinio.valores_auxiliares.Terminaciones["4"][i.ToString()]);
                            }
                        }
                    }
            }

            // Every entry, the last one included, is followed by nine spaces.
            string final_cuatro_cifras = "";
            for (int i = 0; i < res_4_cifras.Count; i++)
            {
                final_cuatro_cifras += res_4_cifras[i] + "         ";
            }

            FindViewById<TextView>(Resource.Id.resu_lot_6).Text = final_cuatro_cifras;
            FindViewById<TextView>(Resource.Id.resu_lot_6a).Text = escrutinio.premios_loteria_nacional[22].PremioBillete + "€";

            // Tres Cifras //
            var res_3_cifras = new System.Collections.Generic.List<string>();
            // Keys "1" to "20" of Terminaciones["3"]. Unlike the four-digit group, empty values
            // are kept as "" and so still add their spacing. Any other length gets one leading
            // zero, so "45" becomes "045".
            for (int i = 1; i < 21; i++)
            {
                    if (escrutinio.valores_auxiliares.Terminaciones != null)
                    {
                    if (escrutinio.valores_auxiliares.Terminaciones["3"][i.ToString()].Length == 0)
                        {
                            res_3_cifras.Add("");
                        }
                        else if (escrutinio.valores_auxiliares.Terminaciones["3"][i.ToString()].Length == 3)
                        {
                            res_3_cifras.Add(escrutinio.valores_auxiliares.Terminaciones["3"][i.ToString()]);
                        }
                        else
                        {
                            res_3_cifras.Add("0" + escrutinio.valores_auxiliares.Terminaciones["3"][i.ToString()]);
                        }
                    }
            }

            var final_tres_cifras = "";
            for (int i = 0; i < res_3_cifras.Count; i++)
            {
                final_tres_cifras += res_3_cifras[i] + "         ";
            }

            FindViewById<TextView>(Resource.Id.resu_lot_7).Text = final_tres_cifras;
            FindViewById<TextView>(Resource.Id.resu_lot_7a).Text = escrutinio.premios_loteria_nacional[23].PremioBillete + "€";

            // Dos Cifras //
            var res_2_cifras = new System.Collections.Generic.List<string>();
            // Keys "1" to "12" of Terminaciones["2"], handled the same way as three digits; for
            // example, "7" becomes "07".
            for (int i = 1; i < 13; i++)
            {
                    if (escrutinio.valores_auxiliares.Terminaciones != null) {
                    if (escrutinio.valores_auxiliares.Terminaciones["2"][i.ToString()].Length == 0)
                        {
                            res_2_cifras.Add("");
                        }
                        else if (escrutinio.valores_auxiliares.Terminaciones["2"][i.ToString()].Length == 2)
                        {
                            res_2_cifras.Add(escrutinio.valores_auxiliares.Terminaciones["2"][i.ToString()]);
                        }
                        else
                        {
                            res_2_cifras.Add("0" + escrutinio.valores_auxiliares.Terminaciones["2"][i.ToString()]);
                        }
                    }
            }

            var final_dos_cifras = "";
            for (int i = 0; i < res_2_cifras.Count; i++)
            {
                final_dos_cifras += res_2_cifras[i] + "         ";
            }

            FindViewById<TextView>(Resource.Id.resu_lot_8).Text = final_dos_cifras;
            // The two-digit amount comes from position 24; like the other termination amounts it
            // gets "€" with no space, unlike the " € a la serie" suffix above.
            FindViewById<TextView>(Resource.Id.resu_lot_8a).Text = escrutinio.premios_loteria_nacional[24].PremioBillete + "€";
        }
    }
}
