/*
 * Shows the purchase preview for the Gordo game, built on BasePrevioActivity, whose inherited
 * state holds the five board lists, _clave, the automatic/manual flag, the bet count, the price
 * label, the date calendar and GetPrice. open_tablero sends the current boards to TableroGordo
 * under request code 1, and its result replaces the boards and switches to manual mode. GetWebView
 * turns random draws (automatic) or the chosen boards (manual), plus the selected dates and the
 * shown price, into a purchase URL opened in TPV_Virtual under request code 2. A successful
 * payment returns juegoID "5" and actividad "compra" to the caller and closes this screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CalnoNex.Strings;
using Android.Content;
using RalsaRex.Utils;
using RalsaRex.Enums;
using SelviRel.utils;
using Xamarin;
using Android.Support.V4.Content.Res;
using Android.Support.V4.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using SelviRel.Adapters;
using System.Threading.Tasks;

namespace SelviRel.Activities
{
    [Activity(Label = "PrevioGordo", Theme = "@style/AppTheme")]
    public class PrevioGordo : BasePrevioActivity
    {

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.previo_layout);
            initToolBar();

            // Tells the inherited setup which game this preview is for.
            SetResources(TipoJuego.Gordo);

            GASConnect.GetGASInstance().Track_App_Page("Previo Gordo");
        }

        [Java.Interop.Export("open_tablero")]
        public void open_tablero(View v)
        {
            // Each non-empty board travels as its numbers joined by commas, e.g. [3, 17, 22]
            // becomes "3,17,22"; empty boards are left out of the Intent entirely.
            Intent nextActivity = new Intent(this, typeof(TableroGordo));
            if (tablero1List.Count > 0)
            {
                nextActivity.PutExtra("tablero1", String.Join(",", tablero1List));
            }
            if (tablero2List.Count > 0)
            {
                nextActivity.PutExtra("tablero2", String.Join(",", tablero2List));
            }
            if (tablero3List.Count > 0)
            {
                nextActivity.PutExtra("tablero3", String.Join(",", tablero3List));
            }
            if (tablero4List.Count > 0)
            {
                nextActivity.PutExtra("tablero4", String.Join(",", tablero4List));
            }
            if (tablero5List.Count > 0)
            {
                nextActivity.PutExtra("tablero5", String.Join(",", tablero5List));
            }
            // _clave is sent, as a string, only when it differs from -1.
            if (_clave != -1)
            {
                nextActivity.PutExtra("clave", _clave.ToString());
            }

            // Request code 1 routes the editor's answer to the first branch of OnActivityResult.
            StartActivityForResult(nextActivity, 1);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);


            if (requestCode == 1 && resultCode == Result.Ok)
            {
                Bundle resultsB = data.Extras;

                string jugada1, jugada2, jugada3, jugada4, jugada5, clave;

                // Absent keys fall back to the "Error" marker, which below yields an empty list,
                // so a board the editor did not return is cleared.
                jugada1 = resultsB.GetString("jugada1") ?? "Error";
                jugada2 = resultsB.GetString("jugada2") ?? "Error";
                jugada3 = resultsB.GetString("jugada3") ?? "Error";
                jugada4 = resultsB.GetString("jugada4") ?? "Error";
                jugada5 = resultsB.GetString("jugada5") ?? "Error";
                clave = resultsB.GetString("clave") ?? "Error";
                if (jugada1 != "Error")
                {
                    // int.Parse runs on each comma-separated token, e.g. "4,9,30,41,52" becomes
                    // [4, 9, 30, 41, 52]; a non-numeric token throws FormatException.
                    tablero1List = jugada1.Split(',').Select(int.Parse).ToList();
                }
                else
                {
                    tablero1List = new List<int>();
                }
                if (jugada2 != "Error")
                {
                    tablero2List = jugada2.Split(',').Select(int.Parse).ToList();
                }
                else
                {
                    tablero2List = new List<int>();
                }
                if (jugada3 != "Error")
                {
                    tablero3List = jugada3.Split(',').Select(int.Parse).ToList();
                }
                else
                {
                    tablero3List = new List<int>();
                }
                if (jugada4 != "Error")
                {
                    tablero4List = jugada4.Split(',').Select(int.Parse).ToList();
                }
                else
                {
                    tablero4List = new List<int>();
                }
                if (jugada5 != "Error")
                {
                    tablero5List = jugada5.Split(',').Select(int.Parse).ToList();
                }
                else
                {
                    tablero5List = new List<int>();
                }
                // Without a returned clave, the earlier _clave is kept.
                if (clave != "Error")
                {
                    _clave = int.Parse(clave);
                }



                // The boards just returned from the editor are the play, so the screen switches to
                // manual mode and restyles the two toggle buttons to show it.
                _automatico = false;
                _manual_btn.SetTextColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                _manual_btn.SetBackgroundResource(Resource.Drawable.left_corner_button_active);
                _automatico_btn.SetTextColor(ColorUtilsAndroid.GetColorBluePrimary());
                _automatico_btn.SetBackgroundResource(Resource.Drawable.right_corner_button_no_active);

                // Reprices with the new boards.
                GetPrice();
            }
            else if (requestCode == 2 && resultCode == Result.Ok)
            {
                // Request code 2 is the payment screen; on success a toast is shown and the result
                // is handed back to the activity that started this one.
                Toast.MakeText(this, "¡Compra realizada! ¡Te deseamos mucha suerte!", ToastLength.Short).Show();

                Intent resultData = new Intent();
                Bundle b = new Bundle();
                b.PutString("juegoID", "5");
                b.PutString("actividad", "compra");
                resultData.PutExtras(b);
                SetResult(Result.Ok, resultData);


                Finish();
            }
        }

        [Java.Interop.Export("subir_numero_apuestas")]
        public void subir_numero_apuestas(View v)
        {
            _numeroApuestas = ApuestasUtils.subir_numero_apuestas(this, _automatico, _numeroApuestas, 5);
            // Each change of bet count is followed by GetPrice, so the price label, later sent as
            // the amount in the purchase URL, stays in step.
            GetPrice();
        }

        [Java.Interop.Export("bajar_numero_apuestas")]
        public void bajar_numero_apuestas(View v)
        {
            _numeroApuestas = ApuestasUtils.bajar_numero_apuestas(this, _automatico, _numeroApuestas);
            GetPrice();
        }

        /// <summary>
        /// Because the method is async void, the caller gets control back at the first await in the
        /// draw loop, and the rest runs later on the UI context.
        /// </summary>
        public override async void GetWebView()
        {
            if (_automatico)
            {
                List<int> jugadaCasillasAleatorio = new List<int>();
                int boletos = 0;

                List<String> CombinacionesNumeros = new List<string>();

                // The do-while draws at least one ticket even when _numeroApuestas is 0; with 3 it
                // draws three.
                do
                {
                    await Task.Delay(1);
                    // The first five entries of each draw are the numbers and entry 5 is the
                    // clave. Each pass overwrites _clave, so only the last draw's clave reaches
                    // the URL.
                    List<int> tableroData = TableroUtils.ElGordoAleatorio(5);
                    for (int i = 0; i < 5; i++)
                        jugadaCasillasAleatorio.Add(tableroData[i]);

                    // Sorted so each ticket is ordered, e.g. [40, 3, 22, 9, 51] becomes
                    // {"numeros":[3,9,22,40,51]}.
                    jugadaCasillasAleatorio.Sort();

                    _clave = tableroData[5];

                    CombinacionesNumeros.Add("{\"numeros\":[" + string.Join(",", jugadaCasillasAleatorio.ToArray()) + "]}");

                    boletos++;

                    // Cleared so the next pass starts with an empty list.
                    jugadaCasillasAleatorio.Clear();
                } while (boletos < _numeroApuestas);

                // Objects are joined with commas but no enclosing brackets, e.g. two tickets give
                // {"numeros":[..]},{"numeros":[..]}, and CrearUrlCompra receives that fragment.
                String CombinacionesNumerosJoined = String.Join(",", CombinacionesNumeros.ToArray());

                //Lista de fechas seleccionadas
                var fechasG = new List<string>();
                for (int i = 0; i < _calendarAdapter.fechas.Count; i++)
                {
                    // Each selected date string d is wrapped as "d", so the joined list reads
                    // "d1","d2".
                    fechasG.Add("\"" + _calendarAdapter.fechas[i] + "\"");
                }

                var CombinacionesFechasJoined = String.Join(",", fechasG.ToArray());

                string urlPago = "";

                // The price is taken from the label text with the euro sign removed, e.g. "3€"
                // becomes "3".
                string precioVal = _precio.Text.Replace("€", string.Empty);

                urlPago = JuegoUtils.CrearUrlCompra(TipoJuego.Gordo, CombinacionesFechasJoined, precioVal, CombinacionesNumerosJoined, _clave);

                Console.WriteLine(urlPago);

                // Comprobar Fecha Nacimiento
                if (String.IsNullOrEmpty(RalsaRex.Constants.cliente.fecha_nacimiento))
                {
                    // Without a stored birth date, GetBornDate runs instead of the payment screen
                    // and the URL built above goes unused; only the automatic branch makes this
                    // check.
                    GetBornDate();
                }
                else
                {
                    Intent nextActivity = new Intent(this, typeof(TPV_Virtual));
                    nextActivity.PutExtra("url", urlPago);
                    nextActivity.PutExtra("titulo", "Resumen compra");
                    // Request code 2 is handled in OnActivityResult, which finishes this screen on
                    // success.
                    StartActivityForResult(nextActivity, 2);
                }
            }
            else
            {
                //Tablero
                List<String> CombinacionesNumeros = new List<string>();

                //Comprobacion de que hay jugadas y que son validas
                //Primitiva (como minimino 5)
                tablero1List.Sort();
                // Like the board 1 sort above, these sort the inherited lists in place, so they
                // stay sorted afterwards, including when they are sent to the editor again.
                tablero2List.Sort();
                tablero3List.Sort();
                tablero4List.Sort();
                tablero5List.Sort();


                // Board 1 is accepted with five or more numbers, boards 2 to 5 only with exactly
                // five; a board with, say, four numbers is silently left out.
                if (tablero1List.Count >= 5)
                {
                    CombinacionesNumeros.Add("{\"numeros\":[" + string.Join(",", tablero1List.ToArray()) + "]}");

                }
                if (tablero2List.Count == 5)
                {
                    CombinacionesNumeros.Add("{\"numeros\":[" + string.Join(",", tablero2List.ToArray()) + "]}");

                }
                if (tablero3List.Count == 5)
                {
                    CombinacionesNumeros.Add("{\"numeros\":[" + string.Join(",", tablero3List.ToArray()) + "]}");
                }
                if (tablero4List.Count == 5)
                {
                    CombinacionesNumeros.Add("{\"numeros\":[" + string.Join(",", tablero4List.ToArray()) + "]}");
                }
                if (tablero5List.Count == 5)
                {
                    CombinacionesNumeros.Add("{\"numeros\":[" + string.Join(",", tablero5List.ToArray()) + "]}");
                }

                //Lista de fechas seleccionadas
                var fechasG = new List<string>();
                for (int i = 0; i < _calendarAdapter.fechas.Count; i++)
                {
                    fechasG.Add("\"" + _calendarAdapter.fechas[i] + "\"");
                }


                var CombinacionesFechasJoined = String.Join(",", fechasG.ToArray());

                // If no board qualifies, this is an empty string, and a URL is still built and
                // opened.
                var CombinacionesNumerosJoined = String.Join(",", CombinacionesNumeros.ToArray());

                string urlPago = "";

                string precioVal = _precio.Text.Replace("€", string.Empty);

                // _clave here is the last value set, either by the editor's result or by an
                // earlier random draw.
                urlPago = JuegoUtils.CrearUrlCompra(TipoJuego.Gordo, CombinacionesFechasJoined, precioVal, CombinacionesNumerosJoined, _clave);

                Console.WriteLine(urlPago);

                Intent nextActivity = new Intent(this, typeof(TPV_Virtual));
                nextActivity.PutExtra("url", urlPago);
                nextActivity.PutExtra("titulo", "Resumen compra");
                StartActivityForResult(nextActivity, 2);
            }
        }
    }
}
