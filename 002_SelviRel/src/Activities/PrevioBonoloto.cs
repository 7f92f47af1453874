/*
 * Lets the user set up Bonoloto bets, either by filling up to eight boards in a separate board
 * screen or by having random boards generated, and turns them into a purchase URL. The eight
 * tablero lists inherited from the base class carry the picked numbers: Open_tablero sends them
 * out as comma-joined extras, and OnActivityResult replaces them with what comes back. GetWebView,
 * called from the base class, picks manual or automatic generation from _automatico. Both paths
 * build a JSON fragment of bets and one of quoted draw dates, then call JuegoUtils.CrearUrlCompra.
 * If the client has no birth date, GetBornDate is called instead and url is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Enums;
using RalsaRex.Utils;

namespace SelviRel.Activities
{
    [Activity(Label = "PrevioBonoloto", Theme = "@style/AppTheme")]
    public class PrevioBonoloto : BasePrevioActivity2
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The page is tracked before base.OnCreate runs, so it is recorded even if later setup
            // throws.
            GASConnect.GetGASInstance().Track_App_Page("Previo Bonoloto");
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_previo_bonoloto);

            initToolBar();

            // SetResources is passed the game type, so the shared base class is set up for
            // Bonoloto after the layout is inflated.
            SetResources(TipoJuego.Bonoloto);

            // The automatic bet count starts at 2; the up and down buttons change it later.
            this._numeroApuestas = 2;
        }

        [Java.Interop.Export("open_tablero")]
        public void Open_tablero(View v)
        {
            Intent intent = new Intent(this, typeof(TableroBonoloto));

            // Only non-empty boards are sent, so the board screen gets no extra for an unused
            // board. For example, [3, 7, 12] is sent as "3,7,12" under "tablero1".
            if (tablero1List.Count > 0)
            {
                intent.PutExtra("tablero1", string.Join(",", tablero1List));
            }
            if (tablero2List.Count > 0)
            {
                intent.PutExtra("tablero2", string.Join(",", tablero2List));
            }
            if (tablero3List.Count > 0)
            {
                intent.PutExtra("tablero3", string.Join(",", tablero3List));
            }
            if (tablero4List.Count > 0)
            {
                intent.PutExtra("tablero4", string.Join(",", tablero4List));
            }
            if (tablero5List.Count > 0)
            {
                intent.PutExtra("tablero5", string.Join(",", tablero5List));
            }
            if (tablero6List.Count > 0)
            {
                intent.PutExtra("tablero6", string.Join(",", tablero6List));
            }
            if (tablero7List.Count > 0)
            {
                intent.PutExtra("tablero7", string.Join(",", tablero7List));
            }
            if (tablero8List.Count > 0)
            {
                intent.PutExtra("tablero8", string.Join(",", tablero8List));
            }

            // Request code 1 is what OnActivityResult uses to tell a board result from a purchase
            // result (code 2).
            this.StartActivityForResult(intent, 1);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == 1)
            {
                if (resultCode == Result.Ok)
                {
                    Bundle extras = data.Extras;
                    // A missing extra becomes the "Error" sentinel, which the checks below turn
                    // into an empty board.
                    string jugada1 = extras.GetString("jugada1") ?? "Error";
                    string jugada2 = extras.GetString("jugada2") ?? "Error";
                    string jugada3 = extras.GetString("jugada3") ?? "Error";
                    string jugada4 = extras.GetString("jugada4") ?? "Error";
                    string jugada5 = extras.GetString("jugada5") ?? "Error";
                    string jugada6 = extras.GetString("jugada6") ?? "Error";
                    string jugada7 = extras.GetString("jugada7") ?? "Error";
                    string jugada8 = extras.GetString("jugada8") ?? "Error";

                    // A present extra must be a comma-separated list of integers, because
                    // int.Parse throws on anything else. Every board is replaced, so any board not
                    // returned is cleared.
                    if (jugada1 != "Error")
                        tablero1List = jugada1.Split(',').Select(int.Parse).ToList();
                    else
                        tablero1List = new List<int>();
                    if (jugada2 != "Error")
                        tablero2List = jugada2.Split(',').Select(int.Parse).ToList();
                    else
                        tablero2List = new List<int>();
                    if (jugada3 != "Error")
                        tablero3List = jugada3.Split(',').Select(int.Parse).ToList();
                    else
                        tablero3List = new List<int>();
                    if (jugada4 != "Error")
                        tablero4List = jugada4.Split(',').Select(int.Parse).ToList();
                    else
                        tablero4List = new List<int>();
                    if (jugada5 != "Error")
                        tablero5List = jugada5.Split(',').Select(int.Parse).ToList();
                    else
                        tablero5List = new List<int>();
                    if (jugada6 != "Error")
                        tablero6List = jugada6.Split(',').Select(int.Parse).ToList();
                    else
                        tablero6List = new List<int>();
                    if (jugada7 != "Error")
                        tablero7List = jugada7.Split(',').Select(int.Parse).ToList();
                    else
                        tablero7List = new List<int>();
                    if (jugada8 != "Error")
                        tablero8List = jugada8.Split(',').Select(int.Parse).ToList();
                    else
                        tablero8List = new List<int>();

                    // Returning from the board screen switches the screen to manual mode. The
                    // button colours and backgrounds are swapped so the two buttons reflect that
                    // mode.
                    _automatico = false;

                    _manual_btn.SetTextColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                    _manual_btn.SetBackgroundResource(Resource.Drawable.rounded_secondary_button);
                    _automatico_btn.SetTextColor(ColorUtilsAndroid.GetColorBluePrimary());
                    _automatico_btn.SetBackgroundResource(Resource.Drawable.rounded_blue_button);

                    // The price is recomputed from the new boards.
                    GetPrice();
                }
            }
            else if (requestCode == 2)
            {
                if (resultCode == Result.Ok)
                {
                    // On purchase success the user is told the bet will be validated. A result
                    // carrying juegoID "1" and actividad "compra" is returned to the activity that
                    // started this one, and this screen closes.
                    Toast.MakeText(this, "¡Compra realizada! En cuanto validemos tu jugada te enviaremos el reintegro. ¡Mucha suerte!", ToastLength.Long).Show();

                    Intent intent = new Intent();

                    Bundle bundle = new Bundle();
                    bundle.PutString("juegoID", "1");
                    bundle.PutString("actividad", "compra");

                    intent.PutExtras(bundle);

                    SetResult(Result.Ok, intent);
                    Finish();
                }
            }
        }

        [Java.Interop.Export("subir_numero_apuestas")]
        public void subir_numero_apuestas(View v)
        {
            // The helper receives the current mode and count, with 8 passed as the upper bound,
            // and returns the new count; the price is then refreshed.
            _numeroApuestas = ApuestasUtils.subir_numero_apuestas(this, _automatico, _numeroApuestas, 8);
            GetPrice();
        }

        [Java.Interop.Export("bajar_numero_apuestas")]
        public void bajar_numero_apuestas(View v)
        {
            // Unlike the increase path, no bound is passed here, so any lower limit is applied
            // inside the helper.
            _numeroApuestas = ApuestasUtils.bajar_numero_apuestas(this, _automatico, _numeroApuestas);
            GetPrice();
        }

        /// <summary>
        /// Only the chosen generator runs. Each one ends by setting url or by asking for the birth
        /// date.
        /// </summary>
        public override void GetWebView()
        {
            if (this._automatico)
            {
                GenerateAutomicBonoloto();
            }
            else
            {
                GenerateManualBonoloto();
            }
        }

        void GenerateManualBonoloto()
        {
            List<string> apuestasJSON = new List<string>();

            // The sorts change the shared board lists in place, so the boards stay in ascending
            // order after this call.
            tablero1List.Sort();
            tablero2List.Sort();
            tablero3List.Sort();
            tablero4List.Sort();
            tablero5List.Sort();
            tablero6List.Sort();
            tablero7List.Sort();
            tablero8List.Sort();

            // Jugada 1
            if (tablero1List.Count >= 5)
            {
                // Board 1 is accepted with five or more numbers, while boards 2 to 8 are accepted
                // only with exactly six. A board that fails its check is skipped, not reported.
                // Each accepted board becomes an object such as {"numeros":[1,5,9,20,33,41]}.
                apuestasJSON.Add("{\"numeros\":[" + string.Join(",", tablero1List.ToArray()) + "]}");
            }

            // Jugada 2
            if (tablero2List.Count == 6)
            {
                apuestasJSON.Add("{\"numeros\":[" + string.Join(",", tablero2List.ToArray()) + "]}");
            }

            // Jugada 3
            if (tablero3List.Count == 6)
            {
                apuestasJSON.Add("{\"numeros\":[" + string.Join(",", tablero3List.ToArray()) + "]}");
            }

            // Jugada 4
            if (tablero4List.Count == 6)
            {
                apuestasJSON.Add("{\"numeros\":[" + string.Join(",", tablero4List.ToArray()) + "]}");
            }

            // Jugada 5
            if (tablero5List.Count == 6)
            {
                apuestasJSON.Add("{\"numeros\":[" + string.Join(",", tablero5List.ToArray()) + "]}");
            }

            // Jugada 6
            if (tablero6List.Count == 6)
            {
                apuestasJSON.Add("{\"numeros\":[" + string.Join(",", tablero6List.ToArray()) + "]}");
            }

            // Jugada 7
            if (tablero7List.Count == 6)
            {
                apuestasJSON.Add("{\"numeros\":[" + string.Join(",", tablero7List.ToArray()) + "]}");
            }

            // Jugada 8
            if (tablero8List.Count == 6)
            {
                apuestasJSON.Add("{\"numeros\":[" + string.Join(",", tablero8List.ToArray()) + "]}");
            }

            // fechas
            List<string> fechas = new List<string>();
            // Each date from the calendar adapter is wrapped in double quotes so the joined string
            // is a JSON list body, for example "d1","d2".
            for (int i = 0; i < _calendarAdapter.fechas.Count; i++)
            {
                fechas.Add("\"" + _calendarAdapter.fechas[i] + "\"");
            }

            // creamos final
            string FechasJSON = string.Join(",", fechas.ToArray());
            // The bet objects are joined with commas and no brackets, so CrearUrlCompra receives a
            // list body and not a full JSON array.
            string finalJSON = string.Join(",", apuestasJSON.ToArray());
            // The displayed price is passed on as text with only the euro sign removed.
            string precio = _precio.Text.Replace("€", string.Empty);

            // With no birth date on the client, GetBornDate is called and url keeps its previous
            // value.
            if (string.IsNullOrEmpty(Constants.cliente.fecha_nacimiento))
            {
                GetBornDate();
            }
            else
            {
                // The final 0 is passed as-is to CrearUrlCompra.
                url = JuegoUtils.CrearUrlCompra(TipoJuego.Bonoloto, FechasJSON, precio, finalJSON, 0);
            }
        }

        void GenerateAutomicBonoloto()
        {
            List<int> numeros = new List<int>();
            int count = 0;
            List<string> apuestasJSON = new List<string>();
            // A do-while is used, so at least one random board is generated even when
            // _numeroApuestas is 0 or less. With the default of 2, the loop produces two
            // six-number objects.
            do
            {
                // Each board comes from TableroUtils with 6 as its argument, and only its first
                // six entries are read.
                var tablero = TableroUtils.BonolotoPrimitivaAleatorio(6);

                for (int i = 0; i < 6; i++)
                {
                    numeros.Add(tablero[i]);
                }
                // The numbers are sorted before being written, so each bet lists them in ascending
                // order.
                numeros.Sort();

                //Generar json con tablero
                apuestasJSON.Add("{\"numeros\":[" + string.Join(",", numeros.ToArray()) + "]}");

                count++;
                // The list is cleared after each board so the next bet does not carry over earlier
                // numbers.
                numeros.Clear();

            } while (count < this._numeroApuestas);

            // As in the manual path, the bets are comma-joined without brackets.
            string finalJSON = string.Join(",", apuestasJSON.ToArray());

            //fechas
            List<string> fechas = new List<string>();
            for (int i = 0; i < _calendarAdapter.fechas.Count; i++)
            {
                fechas.Add("\"" + _calendarAdapter.fechas[i] + "\"");
            }
            string FechasJSON = string.Join(",", fechas.ToArray());

            //precio
            string precio = _precio.Text.Replace("€", string.Empty);

            // The same birth-date check as the manual path decides whether url is built here.
            if (string.IsNullOrEmpty(Constants.cliente.fecha_nacimiento))
            {
                GetBornDate();
            }
            else
            {
                url = JuegoUtils.CrearUrlCompra(TipoJuego.Bonoloto, FechasJSON, precio, finalJSON, 0);
            }
        }
    }
}
