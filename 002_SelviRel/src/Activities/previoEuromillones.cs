/*
 * Runs the Euromillones pre-purchase screen on top of BasePrevioActivity2. Five number boards and
 * five star boards are sent as comma-joined strings to TableroEuromillones under request 1. When
 * that screen returns, they are parsed back and the screen switches to manual mode. GetWebView
 * turns either those boards or freshly drawn random bets into a preview URL with game id 3,
 * together with the dates chosen in _calendarAdapter and the shown price. A successful request 2
 * result closes the screen and reports game "3" and "compra" to its caller.
 */
using Android.App;
using Android.Content;
using Android.OS;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Enums;
using RalsaRex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelviRel.Activities
{
    [Activity(Label = "PrevioEuromillones", Theme = "@style/AppTheme")]
    public class PrevioEuromillones : BasePrevioActivity2
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.previo_euromillones_activity);
            initToolBar();
            SetResources(TipoJuego.Euromillones);

        }

        /// <summary>
        /// Only non-empty boards are added, so a board with no picks arrives as a missing extra;
        /// [3,17,22] is sent as "3,17,22". Request code 1 routes the reply to OnActivityResult.
        /// </summary>
        [Java.Interop.Export("open_tablero")]
        public void open_tablero(Android.Views.View v)
        {
            Intent intent = new Intent(this, typeof(TableroEuromillones));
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
            if(tablero1ListStars.Count > 0)
            {
                intent.PutExtra("tablero1star", string.Join(",", tablero1ListStars));
            }
            if (tablero2ListStars.Count > 0)
            {
                intent.PutExtra("tablero2star", string.Join(",", tablero2ListStars));
            }
            if (tablero3ListStars.Count > 0)
            {
                intent.PutExtra("tablero3star", string.Join(",", tablero3ListStars));
            }
            if (tablero4ListStars.Count > 0)
            {
                intent.PutExtra("tablero4star", string.Join(",", tablero4ListStars));
            }
            if (tablero5ListStars.Count > 0)
            {
                intent.PutExtra("tablero5star", string.Join(",", tablero5ListStars));
            }

            StartActivityForResult(intent, 1);
        }

        /// <summary>
        /// OnActivityResult donde se recibirán los tableros que contienen los números y estrellas seleccionados dentro
        /// TableroEuromillones
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Request 1 brings the boards back under the keys jugada1 to jugada5 and jugada1star
            // to jugada5star.
            if (requestCode == 1 && resultCode == Result.Ok)
            {
                // A missing key becomes the "Error" sentinel and then an empty list, so a board
                // that comes back absent is cleared rather than kept.
                Bundle bundle = data.Extras;
                string jugada1 = bundle.GetString("jugada1") ?? "Error";
                string jugada2 = bundle.GetString("jugada2") ?? "Error";
                string jugada3 = bundle.GetString("jugada3") ?? "Error";
                string jugada4 = bundle.GetString("jugada4") ?? "Error";
                string jugada5 = bundle.GetString("jugada5") ?? "Error";

                string jugada1star = bundle.GetString("jugada1star") ?? "Error";
                string jugada2star = bundle.GetString("jugada2star") ?? "Error";
                string jugada3star = bundle.GetString("jugada3star") ?? "Error";
                string jugada4star = bundle.GetString("jugada4star") ?? "Error";
                string jugada5star = bundle.GetString("jugada5star") ?? "Error";


                if (jugada1 != "Error")
                {
                    // Numbers are parsed to ints, so "3,17,22" becomes [3,17,22]; a non-numeric
                    // piece makes int.Parse throw.
                    tablero1List = new List<int>(jugada1.Split(',').Select(int.Parse).ToList());
                }
                else
                {
                    tablero1List = new List<int>();
                }
                if (jugada2 != "Error")
                {
                    tablero2List = new List<int>(jugada2.Split(',').Select(int.Parse).ToList());
                }
                else
                {
                    tablero2List = new List<int>();
                }
                if (jugada3 != "Error")
                {
                    tablero3List = new List<int>(jugada3.Split(',').Select(int.Parse).ToList());
                }
                else
                {
                    tablero3List = new List<int>();
                }
                if (jugada4 != "Error")
                {
                    tablero4List = new List<int>(jugada4.Split(',').Select(int.Parse).ToList());
                }
                else
                {
                    tablero4List = new List<int>();
                }
                if (jugada5 != "Error")
                {
                    tablero5List = new List<int>(jugada5.Split(',').Select(int.Parse).ToList());
                }
                else
                {
                    tablero5List = new List<int>();
                }
                
                
                // Stars stay as strings, split on commas without parsing.
                if (jugada1star != "Error")
                {
                    tablero1ListStars = new List<string>(jugada1star.Split(','));
                }
                else
                {
                    tablero1ListStars = new List<string>();
                }
                if (jugada2star != "Error")
                {
                    tablero2ListStars = new List<string>(jugada2star.Split(','));
                }
                else
                {
                    tablero2ListStars = new List<string>();
                }
                if (jugada3star != "Error")
                {
                    tablero3ListStars = new List<string>(jugada3star.Split(','));
                }
                else
                {
                    tablero3ListStars = new List<string>();
                }
                if (jugada4star != "Error")
                {
                    tablero4ListStars = new List<string>(jugada4star.Split(','));
                }
                else
                {
                    tablero4ListStars = new List<string>();
                }
                if (jugada5star != "Error")
                {
                    tablero5ListStars = new List<string>(jugada5star.Split(','));
                }
                else
                {
                    tablero5ListStars = new List<string>();
                }

                // Returning from the board picker means a manual play. The flag is cleared, the
                // manual button gets the highlighted style and the automatic one turns white.
                _automatico = false;
                _manual_btn.SetTextColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                _manual_btn.SetBackgroundResource(Resource.Drawable.btn_deg_blue); //btn manual -> primary color
                _automatico_btn.SetTextColor(ColorUtilsAndroid.GetColorBluePrimary());
                _automatico_btn.SetBackgroundResource(Resource.Drawable.btn_deg_white); //btn automatico -> blanco

                // Called after the lists and the mode flag have changed, so it sees the new state.
                GetPrice();

            }
            else if(requestCode == 2 && resultCode == Result.Ok)
            {
                // The caller receives game id "3" and activity "compra" in the result before this
                // screen finishes.
                Android.Widget.Toast.MakeText(this, "¡Compra realizada! En cuanto validemos tu jugada te enviaremos el número del millón. ¡Mucha suerte!", Android.Widget.ToastLength.Short).Show();
                Intent resultado = new Intent();
                Bundle bundle = new Bundle();
                bundle.PutString("juegoID", "3");
                bundle.PutString("actividad", "compra");
                resultado.PutExtras(bundle);
                SetResult(Result.Ok, resultado);
                Finish();
            }
        }
        /// <summary>
        /// The helper returns the new bet count from the current count and mode; GetPrice follows
        /// so the displayed price tracks it.
        /// </summary>
        [Java.Interop.Export("subir_numero_apuestas")]
        public void subir_numero_apuestas(Android.Views.View v)
        {         
            _numeroApuestas = ApuestasUtils.subir_numero_apuestas(this, _automatico, _numeroApuestas, 5);
            GetPrice();
        }

        /// <summary>
        /// Mirror of subir_numero_apuestas: the helper lowers the count and the price is
        /// recomputed.
        /// </summary>
        [Java.Interop.Export("bajar_numero_apuestas")]
        public void bajar_numero_apuestas(Android.Views.View v)
        {
            _numeroApuestas = ApuestasUtils.bajar_numero_apuestas(this, _automatico, _numeroApuestas);
            GetPrice();
        }

        /// <summary>
        /// Fills url for the purchase preview: from random bets in automatic mode, otherwise from
        /// the user's boards.
        /// </summary>
        public override void GetWebView()
        {

            if (_automatico)
            {
                GenerateAutomaticEuromillones();
            }
            else
            {
                GenerateManualEuromilles();
            }

        }

        /// <summary>
        /// Sorting happens in place, so the stored boards stay sorted afterwards and open_tablero
        /// later sends them in that order.
        /// </summary>
        private void GenerateManualEuromilles()
        {
            List<string> apuestas = new List<string>();

            tablero1List.Sort();
            tablero2List.Sort();
            tablero3List.Sort();
            tablero4List.Sort();
            tablero5List.Sort();

            // Stars are strings, so they sort as text: ["2","11"] becomes ["11","2"].
            tablero1ListStars.Sort();
            tablero2ListStars.Sort();
            tablero3ListStars.Sort();
            tablero4ListStars.Sort();
            tablero5ListStars.Sort();
            // Board 1 is accepted with at least five numbers and two stars; boards 2 to 5 need
            // exactly five and two, and a board that fails is left out. E.g. [5,12,23,34,45] with
            // ["3","9"] gives {"numeros":[5,12,23,34,45],"estrellas":[3,9]}, with stars written
            // unquoted.
            if (tablero1List.Count >= 5 && tablero1ListStars.Count >= 2)
            {
                apuestas.Add("{\"numeros\":[" + String.Join(",", tablero1List.ToArray()) +
                        "],\"estrellas\":[" + String.Join(",", tablero1ListStars.ToArray()) + "]}");
            }

            if (tablero2List.Count == 5 && tablero2ListStars.Count == 2)
            {
                apuestas.Add("{\"numeros\":[" + String.Join(",", tablero2List.ToArray()) +
                        "],\"estrellas\":[" + String.Join(",", tablero2ListStars.ToArray()) + "]}");
            }

            if (tablero3List.Count == 5 && tablero3ListStars.Count == 2)
            {
                apuestas.Add("{\"numeros\":[" + String.Join(",", tablero3List.ToArray()) +
                        "],\"estrellas\":[" + String.Join(",", tablero3ListStars.ToArray()) + "]}");
            }

            if (tablero4List.Count == 5 && tablero4ListStars.Count == 2)
            {
                apuestas.Add("{\"numeros\":[" + String.Join(",", tablero4List.ToArray()) +
                        "],\"estrellas\":[" + String.Join(",", tablero4ListStars.ToArray()) + "]}");
            }

            if (tablero5List.Count == 5 && tablero5ListStars.Count == 2)
            {
                apuestas.Add("{\"numeros\":[" + String.Join(",", tablero5List.ToArray()) +
                        "],\"estrellas\":[" + String.Join(",", tablero5ListStars.ToArray()) + "]}");
            }

            // Each draw date is wrapped in double quotes, so a date d is written as "d" inside the
            // sorteos array.
            List<string> fechasEntrecomilladas = new List<string>();
            for (int i = 0; i < _calendarAdapter.fechas.Count; i++)
            {
                fechasEntrecomilladas.Add("\"" + _calendarAdapter.fechas[i] + "\"");
            }
            string join_fechas = String.Join(",", fechasEntrecomilladas.ToArray());
            string join_apuestas = String.Join(",", apuestas.ToArray());


            // The price comes from the label: "€" is removed and a decimal comma later becomes a
            // point, so "12,50€" is written as 12.50.
            string precio = _precio.Text.Replace("€", string.Empty);

            // The jugadas parameter holds one play with game id 3, every chosen date, the price,
            // abono false and the accepted bets. With no accepted board, the apuestas array is
            // empty.
            url = ApiUtils.ObtenerApiUrl();
            url += "preview?jugadas=[{\"juego_id\":3,\"sorteos\":[" + join_fechas + "],\"precio\":" +
                precio.Replace(',', '.') + ",\"abono\":false,\"apuestas\":["
                + join_apuestas + "]}]";

        }

        /// <summary>
        /// Builds _numeroApuestas random bets of five numbers and two stars each, sorted and
        /// written in the same JSON shape as manual bets.
        /// </summary>
        private void GenerateAutomaticEuromillones()
        {
            List<int> numeros = new List<int>();
            List<int> estrellas = new List<int>();
            int nApuestas = 0;
            List<string> apuestas = new List<string>();
            // The do-while runs at least once, so a count of zero or less still yields one bet.
            do
            {
                // Only the first five numbers and the first two stars of each draw are used. The
                // lists are cleared after each bet's string is built, so they can be reused on the
                // next round.
                List<int> numerosAleatorios = TableroUtils.EuromillonesAleatorio(5);
                for (int i = 0; i < 5; i++)
                {
                    numeros.Add(numerosAleatorios[i]);
                }

                List<int> estrellasAleatorio = TableroUtils.EuromillonesEstrellasAleatorio(5);
                for (int i = 0; i < 2; i++)
                {
                    estrellas.Add(estrellasAleatorio[i]);
                }
                numeros.Sort();
                estrellas.Sort();
                apuestas.Add("{\"numeros\":[" + String.Join(",", numeros.ToArray()) +
                    "],\"estrellas\":[" + String.Join(",", estrellas.ToArray()) + "]}");
                nApuestas++;
                numeros.Clear();
                estrellas.Clear();
            } while (nApuestas < (_numeroApuestas));

            // Bets are joined with commas inside the apuestas array, and dates likewise inside
            // sorteos.
            string join_apuestas = String.Join(",", apuestas.ToArray());
            List<string> fechasEntrecomilladas = new List<string>();
            for (int i = 0; i < _calendarAdapter.fechas.Count; i++)
            {
                fechasEntrecomilladas.Add("\"" + _calendarAdapter.fechas[i] + "\"");
            }
            string join_fechas = String.Join(",", fechasEntrecomilladas.ToArray());

            string precio = _precio.Text.Replace("€", string.Empty);
            // Without a birth date, the customer is asked for it through GetBornDate and url is
            // left unchanged, so the bets just drawn are discarded.
            if (string.IsNullOrEmpty(Constants.cliente.fecha_nacimiento))
            {
                GetBornDate();
                return;
            }
            // Same URL shape as the manual path.
            url = ApiUtils.ObtenerApiUrl();
            url += "preview?jugadas=[{\"juego_id\":3,\"sorteos\":[" + join_fechas + "],\"precio\":" +
                precio.Replace(',', '.') + ",\"abono\":false,\"apuestas\":["
                + join_apuestas + "]}]";
        }
    }
}
