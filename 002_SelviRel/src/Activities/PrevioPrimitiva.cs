/*
 * Drives the Primitiva purchase preview screen. It works on inherited state: up to eight manually
 * picked boards in tablero1List to tablero8List, a joker flag in _joker, and manual or automatic
 * mode in _automatico. open_tablero sends the boards to TableroPrimitiva as comma-separated
 * extras, and OnActivityResult reads the edited boards back, switches to manual mode and reprices.
 * GetWebView builds the preview url with a jugadas JSON query for juego_id 4 from the boards or
 * from fresh random numbers, the selected dates, the shown price and the joker flag. An Ok result
 * for request code 2 reports a purchase to the caller and closes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Enums;
using RalsaRex.Utils;
using Java.Interop;
using Org.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace SelviRel.Activities
{
    [Activity(Label = "PrevioPrimitiva", Theme = "@style/AppTheme")]
    public class PrevioPrimitiva : BasePrevioActivity2
    {
        /// <summary>
        /// Mirrors _joker: checked when _joker is 1, unchecked otherwise.
        /// </summary>
        RadioButton joker_btn;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be set before the FindViewById lookup below, which searches it.
            SetContentView(Resource.Layout.activity_previo_previmiitiva);

            initToolBar();

            SetResources(TipoJuego.Primitiva);

            joker_btn = FindViewById<RadioButton>(Resource.Id.joker_btn);
        }

        [Export("open_tablero")]
        public void open_tablero(View v)
        {
            // Only non-empty boards are sent, each as a comma-joined string, so a board [3, 12,
            // 25] becomes "3,12,25" under tablero1 to tablero8. The joker value is always sent as
            // text, and request code 1 brings the edits back to OnActivityResult.
            Intent newIntent = new Intent(this, typeof(TableroPrimitiva));
            if(tablero1List.Count > 0)
            {
                newIntent.PutExtra("tablero1", string.Join<int>(",", tablero1List));
            }
            if(tablero2List.Count > 0)
            {
                newIntent.PutExtra("tablero2", string.Join<int>(",", tablero2List));
            }
            if (tablero3List.Count > 0)
            {
                newIntent.PutExtra("tablero3", string.Join<int>(",", tablero3List));
            }
            if (tablero4List.Count > 0)
            {
                newIntent.PutExtra("tablero4", string.Join<int>(",", tablero4List));
            }
            if (tablero5List.Count > 0)
            {
                newIntent.PutExtra("tablero5", string.Join<int>(",", tablero5List));
            }
            if (tablero6List.Count > 0)
            {
                newIntent.PutExtra("tablero6", string.Join<int>(",", tablero6List));
            }
            if (tablero7List.Count > 0)
            {
                newIntent.PutExtra("tablero7", string.Join<int>(",", tablero7List));
            }
            if (tablero8List.Count > 0)
            {
                newIntent.PutExtra("tablero8", string.Join<int>(",", tablero8List));
            }
            newIntent.PutExtra("joker", _joker.ToString());

            StartActivityForResult(newIntent, 1);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 1 && resultCode == Result.Ok)
            {
                Bundle bundle = data.Extras;
                // A missing jugada or joker extra becomes the "Error" marker. For a board that
                // means an empty list; for the joker it means _joker stays unchanged.
                string jugada1 = bundle.GetString("jugada1") ?? "Error";
                string jugada2 = bundle.GetString("jugada2") ?? "Error";
                string jugada3 = bundle.GetString("jugada3") ?? "Error";
                string jugada4 = bundle.GetString("jugada4") ?? "Error";
                string jugada5 = bundle.GetString("jugada5") ?? "Error";
                string jugada6 = bundle.GetString("jugada6") ?? "Error";
                string jugada7 = bundle.GetString("jugada7") ?? "Error";
                string jugada8 = bundle.GetString("jugada8") ?? "Error";
                string joker = bundle.GetString("joker") ?? "Error";
                if (jugada1 != "Error")
                {
                    // "3,12,25" parses back to [3, 12, 25]; every piece must be an integer string
                    // or int.Parse throws FormatException.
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

                if (jugada6 != "Error")
                {
                    tablero6List = jugada6.Split(',').Select(int.Parse).ToList();
                }
                else
                {
                    tablero6List = new List<int>();
                }    

                if (jugada7 != "Error")
                {
                    tablero7List = jugada7.Split(',').Select(int.Parse).ToList();
                }
                else
                {
                    tablero7List = new List<int>();
                }   

                if (jugada8 != "Error")
                {
                    tablero8List = jugada8.Split(',').Select(int.Parse).ToList();
                }
                else
                {
                    tablero8List = new List<int>();
                }
                
                if(joker != "Error")
                {
                    _joker = int.Parse(joker);
                }

                // Returning from the board editor always switches to manual mode, swapping the
                // text colours and backgrounds of the two mode buttons to show it.
                _automatico = false;
                _manual_btn.SetTextColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                _manual_btn.SetBackgroundResource(Resource.Drawable.button1);
                _automatico_btn.SetTextColor(ColorUtilsAndroid.GetColorBluePrimary());
                _automatico_btn.SetBackgroundResource(Resource.Drawable.button2);

                // Keeps the radio in step with _joker, which the returned extra may have changed.
                if (_joker == 1)
                {
                    joker_btn.Checked = true;
                }
                else
                {
                    joker_btn.Checked = false;
                }
                
                GetPrice();
            }
            // On an Ok result for request 2, the activity reports juegoID "4" and actividad
            // "compra" to its own caller and then finishes.
            if (requestCode == 2 && resultCode == Result.Ok)
            {
                Toast.MakeText(this, "¡Compra realizada! En cuanto validemos tu jugada te enviaremos el reintegro y el Joker si lo has comprado. ¡Mucha s uerte!", ToastLength.Long).Show();
                Intent resultado = new Intent();
                Bundle bundleSalida = new Bundle();
                bundleSalida.PutString("juegoID", "4");
                bundleSalida.PutString("actividad", "compra");
                resultado.PutExtras(bundleSalida);
                SetResult(Result.Ok, resultado);
                this.Finish();
            }
        }

        /// <summary>
        /// _joker goes from 0 to 1 and from any other value to 0, so a -1 also turns into 0; the
        /// radio check follows the new value.
        /// </summary>
        [Export("button_radio_joker")]
        public void button_radio_joker(View v)
        {
            if(_joker == 0)
            {
                _joker = 1;
                joker_btn.Checked = true;
            }
            else
            {
                _joker = 0;
                joker_btn.Checked = false;
            }
            GetPrice();
        }

        /// <summary>
        /// Both counter handlers store the count that ApuestasUtils returns and call GetPrice right
        /// away, so the shown price follows the count.
        /// </summary>
        [Export("subir_numero_apuestas")]
        public void subir_numero_apuestas(View v)
        {
            _numeroApuestas = ApuestasUtils.subir_numero_apuestas(this, _automatico, _numeroApuestas, 8);
            GetPrice();
        }

        [Export("bajar_numero_apuestas")]
        public void bajar_numero_apuestas(View v)
        {
            _numeroApuestas = ApuestasUtils.bajar_numero_apuestas(this, _automatico, _numeroApuestas);
            GetPrice();
        }

        /// <summary>
        /// In manual mode, url is built from the boards; in automatic mode, it is built from random
        /// numbers. In automatic mode with no birth date on Constants.cliente, GetBornDate is
        /// called instead and url is left as it was.
        /// </summary>
        public override void GetWebView()
        {
            if(_automatico)
            {
                GenerateAutomaticPrimitiva();
            }
            else
            {
                GenerateManualPrimitiva();
            }
        }

        /// <summary>
        /// Sorts each board in place, so the field lists stay sorted afterwards, then turns each
        /// qualifying board into a {"numeros":[...]} object.
        /// </summary>
        private void GenerateManualPrimitiva()
        {
            List<string> apuestasList = new List<string>();

            tablero1List.Sort();
            tablero2List.Sort();
            tablero3List.Sort();
            tablero4List.Sort();
            tablero5List.Sort();
            tablero6List.Sort();
            tablero7List.Sort();
            tablero8List.Sort();

            // Board 1 counts with five or more numbers, boards 2 to 8 only with exactly six. For
            // example, board 1 [25, 3, 12, 40, 7] becomes {"numeros":[3,7,12,25,40]}, while a
            // five-number board 2 is dropped.
            if (tablero1List.Count >= 5)
            {
                apuestasList.Add("{\"numeros\":[" + string.Join(",", tablero1List.ToArray()) + "]}");
            }
            if (tablero2List.Count == 6)
            {
                apuestasList.Add("{\"numeros\":[" + string.Join(",", tablero2List.ToArray()) + "]}");
            }
            if (tablero3List.Count == 6)
            {
                apuestasList.Add("{\"numeros\":[" + string.Join(",", tablero3List.ToArray()) + "]}");
            }
            if (tablero4List.Count == 6)
            {
                apuestasList.Add("{\"numeros\":[" + string.Join(",", tablero4List.ToArray()) + "]}");
            }
            if (tablero5List.Count == 6)
            {
                apuestasList.Add("{\"numeros\":[" + string.Join(",", tablero5List.ToArray()) + "]}");
            }
            if (tablero6List.Count == 6)
            {
                apuestasList.Add("{\"numeros\":[" + string.Join(",", tablero6List.ToArray()) + "]}");
            }
            if (tablero7List.Count == 6)
            {
                apuestasList.Add("{\"numeros\":[" + string.Join(",", tablero7List.ToArray()) + "]}");
            }
            if (tablero8List.Count == 6)
            {
                apuestasList.Add("{\"numeros\":[" + string.Join(",", tablero8List.ToArray()) + "]}");
            }

            List<string> listaFechasAux = new List<string>();
            // Each selected date from _calendarAdapter is wrapped in double quotes so it reads as
            // a JSON string, then all the dates are comma-joined.
            for (int i = 0; i < _calendarAdapter.fechas.Count(); i++)
            {
                listaFechasAux.Add("\"" + _calendarAdapter.fechas.ElementAt(i) + "\"");
            }
            string fechas = string.Join(",", listaFechasAux.ToArray());

            string apuestas = string.Join(",", apuestasList.ToArray());

            // The shown price loses its euro sign here and its decimal comma in the url below, so
            // "4,50€" becomes the JSON number 4.50.
            string precio = _precio.Text.Replace("€", string.Empty);

            // The query holds a one-element jugadas array with juego_id 4, the dates, the price,
            // abono false, the joker as an integer and the apuestas list.
            url = (RalsaRex.Utils.ApiUtils.ObtenerApiUrl() + "preview" + "?jugadas=[{\"juego_id\":4,\"sorteos\":[" + fechas + "],\"precio\":" + precio.Replace(',', '.') + ",\"abono\":false,\"joker\":"+ _joker + ",\"apuestas\":[" + apuestas + "]}]");
        }

        private void GenerateAutomaticPrimitiva()
        {    
            // numeros is reused across iterations and cleared after each bet, so every bet holds
            // exactly the first six numbers of its own draw.
            List<int> numeros = new List<int>();
            int i = 0;
            List<string> apuestasList = new List<string>();
            // A do-while runs once before testing, so at least one bet is built even when
            // _numeroApuestas is 0. For example, a count of 3 gives three numeros objects joined
            // by commas.
            do
            {
                // Only indices 0 to 5 are read, so the draw must return at least six numbers; they
                // are sorted before being written.
                List<int> numerosAleatorios = TableroUtils.BonolotoPrimitivaAleatorio(6);
                for (int j = 0; j < 6; j++)
                {
                    numeros.Add(numerosAleatorios[j]);
                }
                numeros.Sort();
                apuestasList.Add("{\"numeros\":[" + string.Join(",", numeros.ToArray()) + "]}");
                i++;
                numeros.Clear();
            } while (i < _numeroApuestas);

            string apuestas = string.Join(",", apuestasList.ToArray());

            List<string> listaFechasAux = new List<string>();
            for (int j = 0; j < _calendarAdapter.fechas.Count(); j++)
            {
                listaFechasAux.Add("\"" + _calendarAdapter.fechas.ElementAt(j) + "\"");
            }
            string fechas = string.Join(",", listaFechasAux.ToArray());

            string precio = _precio.Text.Replace("€", string.Empty);

            // A null or empty fecha_nacimiento routes to GetBornDate. Only with a birth date is
            // the url assembled, in the same shape as the manual one.
            if(string.IsNullOrEmpty(Constants.cliente.fecha_nacimiento))
            {
                GetBornDate();
            }
            else
            {
                url = (RalsaRex.Utils.ApiUtils.ObtenerApiUrl() + "preview" + "?jugadas=[{\"juego_id\":4,\"sorteos\":[" + fechas + "],\"precio\":" + precio.Replace(',', '.') + ",\"abono\":false,\"joker\":"+ _joker + ",\"apuestas\":[" + apuestas + "]}]");
            }
        }
    }
}
