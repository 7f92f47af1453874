/*
 * Provides the shared screen logic for choosing lottery draws and bets before playing: it wires
 * the price, balance and bet-count labels, loads the available draws from the launching Intent or
 * from the games service, and prices the ticket. SetResources must be called after a layout
 * holding those views is set, because it looks them up and creates the board lists that GetPrice
 * reads. GetPrice multiplies a per-draw cost by the dates selected in the CalendarAdapter, using a
 * fixed bet count in automatic mode or the sizes of the eight boards otherwise. ClickButtonJugar
 * checks the priced amount against the client's balance and the game's bet rule before calling the
 * overridable GetWebView.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using CalnoNex;
using CalnoNex.Utils;
using SelviRel.Adapters;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Enums;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using Java.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;

namespace SelviRel.Activities
{
    [Activity(Theme = "@style/AppTheme", Label = "BasePrevioActivity")]
    public class BasePrevioActivity : BaseActivity
    {

        protected TipoJuego _tipoJuego;
        /// <summary>
        /// Static, so every instance shares these services; each OnCreate replaces them with new
        /// instances.
        /// </summary>
        protected static IJuegosService _service;
        protected static IUsuarioService _userService;

        /// <summary>
        /// _automatico picks which branch GetPrice takes; _primera_fecha is passed to the calendar
        /// adapter and only recomputed when the draws come from the Intent.
        /// </summary>
        protected bool _automatico, _primera_fecha;
        /// <summary>
        /// _numeroApuestas stays at 1 in automatic mode and is derived from board prices otherwise;
        /// _joker is added once per date; _clave feeds the Gordo board price.
        /// </summary>
        protected int _numeroApuestas, _clave, _joker;

        /// <summary>
        /// Raw Intent extras, where "Error" marks a missing extra; only _sorteosJSON is tested for
        /// it.
        /// </summary>
        protected string _juegoID, _sorteosJSON, _fecha_elegidaJSON;
        protected List<Juegos> _sorteos;

        protected Button _automatico_btn, _manual_btn;
        protected TextView _saldo, _precio, _numeroApuestasTextView, _jugar_btn;
        protected RecyclerView _recyclerView;
        protected CalendarAdapter _calendarAdapter;
        
        /// <summary>
        /// Eight number boards and five star boards, paired by index in GetPrice; boards six to
        /// eight are priced with an empty star list.
        /// </summary>
        protected List<int> tablero1List, tablero2List, tablero3List, tablero4List, tablero5List, tablero6List, tablero7List, tablero8List;
        protected List<string> tablero1ListStars, tablero2ListStars, tablero3ListStars, tablero4ListStars, tablero5ListStars;
    
        // para compartir
        protected string _fecha;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            //Cambiar color del fondo de la actividad
            Window.DecorView.SetBackgroundColor(Android.Graphics.Color.White);

            // Defaults are set here before SetResources runs; _clave is reset again there, and
            // _primera_fecha keeps this true value when the draws are fetched from the service.
            _service = new JuegosService();
            _userService = new UsuarioService();
            _automatico = true;
            _primera_fecha = true;
            _numeroApuestas = 1;
            _clave = -1;
            _joker = 0;

        }

        /// <summary>
        /// Must follow SetContentView, because every view is looked up here by id and FindViewById
        /// gives null for one the layout lacks. Being async void, callers cannot await it, so the
        /// adapter exists only after its awaits complete.
        /// </summary>
        public async void SetResources(TipoJuego tipoJuego)   
        {
        
            // le pasamos el tipo de juego y obtenemos los controles de movil
            _tipoJuego = tipoJuego;
            _clave = -1;

            _juegoID = Intent.GetStringExtra("juegoID") ?? "Error";
            _sorteosJSON = Intent.GetStringExtra("fechas") ?? "Error";
            _fecha_elegidaJSON = Intent.GetStringExtra("fecha_elegida") ?? "Error";

            _precio = FindViewById<TextView>(Resource.Id.textView_precio);
            _saldo = FindViewById<TextView>(Resource.Id.textView_cantidad_saldo);
            _numeroApuestasTextView = FindViewById<TextView>(Resource.Id.textView_numero_apuestas);
            _automatico_btn = FindViewById<Button>(Resource.Id.btn_joker_elegir);
            _manual_btn = FindViewById<Button>(Resource.Id.btn_joker_manual);
            _jugar_btn = FindViewById<TextView>(Resource.Id.text_boton_jugar);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView_boletos);
            // Horizontal, so the draw dates scroll as a single row.
            LinearLayoutManager layoutManager = new LinearLayoutManager(this);
            layoutManager.Orientation = LinearLayoutManager.Horizontal;
            _recyclerView.SetLayoutManager(layoutManager);

            // The board lists are created before any price is computed, because GetPrice reads
            // their counts in manual mode.
            tablero1List = new List<int>();
            tablero2List = new List<int>();
            tablero3List = new List<int>();
            tablero4List = new List<int>();
            tablero5List = new List<int>();
            tablero6List = new List<int>();
            tablero7List = new List<int>();
            tablero8List = new List<int>();

            tablero1ListStars = new List<string>();
            tablero2ListStars = new List<string>();
            tablero3ListStars = new List<string>();
            tablero4ListStars = new List<string>();
            tablero5ListStars = new List<string>();

            // Shows the single-bet price for the game until GetPrice replaces it with the total.
            _precio.Text = PreciosUtil.GetPriceByGame(_tipoJuego) + "€";

            // asignamos el evento de pulsar los botones de jugar o automatico
            _automatico_btn.Click += (a, b) => ClickButtonAutomatic(_automatico_btn);
            _jugar_btn.Click += (a, b) => ClickButtonJugar(_jugar_btn);

            // With draws passed in, the chosen date is checked against them to tell whether it is
            // the first draw; otherwise the draws are fetched by the game's id behind a
            // non-cancellable progress dialog.
            if (_sorteosJSON != "Error")   
            {
                _sorteos = JSON.DeserializeSorteosJSON(_sorteosJSON);// convertimos el json a los objetos
                _primera_fecha = SorteoUtils.EsPrimeraFecha(_sorteos, _fecha_elegidaJSON); // miramos si el sorteo seleccionado es el primero
            }
            else        // sino lo obtenemos del servidor
            {
                ProgressDialog pr = new ProgressDialog(this);
                pr.SetMessage("Obteniendo sorteos disponibles");
                pr.SetCancelable(false);
                pr.Show();

                _sorteos = await _service.ObtenerJuegos(JuegoUtils.ObtenerJuegoID(_tipoJuego));

                pr.Dismiss();
            }

            // creamos el adapter de las fechas y lo asignamos al recyclerview
            await Task.Run(() =>
            {
                _calendarAdapter = new CalendarAdapter(this, _sorteos, _fecha_elegidaJSON, _primera_fecha, _tipoJuego);
            });
            _recyclerView.SetAdapter(_calendarAdapter);

            // The dates fill in as the calendar's rows are bound, so the price waits for its layout.
            _recyclerView.Post(GetPrice);
            // obtenemos el saldo del usuario
            _saldo.Text = await ClienteUtilsAndroid.saldoCliente();

            // Subscribed after the balance is fetched; every date selection in the adapter
            // recomputes the price and bet count.
            _calendarAdapter.FechaHandler += (a, b) => GetPrice(); // cuando se seleccione un sorteo recalcula el precio

        }

        /// <summary>
        /// Switching to automatic colours this button as selected and the manual one as unselected,
        /// then resets to one bet so GetPrice uses the per-bet price.
        /// </summary>
        public void ClickButtonAutomatic(View v)
        {
            _automatico = true;
            _automatico_btn.SetTextColor(Color.ParseColor("#FFFFFF"));
            _automatico_btn.SetBackgroundResource(Resource.Color.blue_primary);
            _manual_btn.SetTextColor(ColorUtilsAndroid.GetColorBluePrimary());
            _manual_btn.SetBackgroundResource(Resource.Drawable.btnStyle);
            _numeroApuestas = 1;
            GetPrice();
        }

        public void ClickButtonJugar(View v)
        {
            // The amount is read back from the label GetPrice wrote, minus the euro sign, so the
            // balance check uses exactly the displayed total; a label of 5€ parses to 5.0.
            double precio = double.Parse(_precio.Text.Replace("€", string.Empty));


            // When the balance falls short, the dialog offers to open the Ingresar activity or to
            // do nothing; no play happens either way.
            if (Constants.cliente.saldoAvanzado.saldo_total < precio)
            {
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                alert.SetTitle("Saldo insuficiente");
                alert.SetMessage("No tienes saldo suficiente para realizar la jugada. ¿Qué quieres hacer?");
                alert.SetPositiveButton("Ingresar saldo", (senderAlert, args) =>
                {
                    Intent i = new Intent(this, typeof(Activities.Ingresar));
                    StartActivity(i);
                });

                alert.SetNegativeButton("Nada", (senderAlert, args) => { });

                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                if (_tipoJuego == TipoJuego.Bonoloto)
                {


                    // Bonoloto plays go ahead only when JuegoUtils accepts the first draw's date,
                    // the bet count and the selected dates together; otherwise a toast explains
                    // the weekly single-bet rule.
                    if (JuegoUtils.CheckBonolotoSemanal(_sorteos[0].fecha, _numeroApuestas, _calendarAdapter.fechas))
                    {
                        GetWebView();
                    }
                    else
                    {

                        Android.Widget.Toast.MakeText(this, "En Bonoloto sólo puedes realizar jugadas de una apuesta si es semanal", Android.Widget.ToastLength.Long).Show();
                    }
                }
                else
                {
                    
                    // Other games need at least one bet; with zero, the tap does nothing.
                    if (_numeroApuestas > 0)
                    {
                        GetWebView();
                    }

                }
            }
        }

        /// <summary>
        /// Empty here; ClickButtonJugar calls it once the balance and bet checks pass, so a derived
        /// class acts on a valid play by overriding it.
        /// </summary>
        public virtual void GetWebView() { }

        /// <summary>
        /// Returns either a drawable or a colour resource id depending on the game; both work with
        /// SetBackgroundResource.
        /// </summary>
        public int GetColorResourceByGame()
        {
            switch (_tipoJuego)
            {
                case TipoJuego.Gordo:
                    return Resource.Drawable.btnStyleElGordo;
                case TipoJuego.Euromillones:
                    return Resource.Color.blue_primary;
                default:
                    return Resource.Drawable.btnStyle;
            }
        }

        /// <summary>
        /// Euromillones and Gordo have their own colour; every other game falls back to the
        /// default.
        /// </summary>
        public Android.Graphics.Color GetColorByGame()
        {
            switch (_tipoJuego)
            {
                case TipoJuego.Euromillones:
                    return Android.Graphics.Color.ParseColor("#0269E2");//azul euromillones
                case TipoJuego.Gordo:
                    return Android.Graphics.Color.ParseColor("#C9172A");
                default:
                    return Android.Graphics.Color.ParseColor("#00B159");
            }
        }


        /// <summary>
        /// Writes both the price and the bet-count labels; the number of dates selected in the
        /// calendar adapter multiplies the whole per-draw cost, so with no dates the total is 0.
        /// </summary>
        public void GetPrice()
        {

            int fechasCount = _calendarAdapter.fechas.Count;
            _numeroApuestasTextView.Text = _numeroApuestas.ToString();

            if (_automatico==true)
            {
                // Automatic total is (unit price × bets + joker) × dates; with a unit price of
                // 2.5, one bet, no joker and two dates, the label reads 5€.
                _precio.Text = ((PreciosUtil.GetPriceByGame(_tipoJuego) * _numeroApuestas + _joker) * fechasCount).ToString()+"€";
            }
            else
            {

                double priceTablero1 = 0.0, priceTablero2 = 0.0, priceTablero3 = 0.0, priceTablero4 = 0.0, priceTablero5 = 0.0, 
                    priceTablero6 = 0.0, priceTablero7 = 0.0, priceTablero8 = 0.0;

                // Boards two to eight are priced first, because board one's multiple flag depends
                // on their sum.
                priceTablero2 = GetIndividualPriceByGame(tablero2List, tablero2ListStars, false);
                priceTablero3 = GetIndividualPriceByGame(tablero3List, tablero3ListStars, false);
                priceTablero4 = GetIndividualPriceByGame(tablero4List, tablero4ListStars, false);
                priceTablero5 = GetIndividualPriceByGame(tablero5List, tablero5ListStars, false);

                priceTablero6 = GetIndividualPriceByGame(tablero6List, new List<string>(), false);
                priceTablero7 = GetIndividualPriceByGame(tablero7List, new List<string>(), false);
                priceTablero8 = GetIndividualPriceByGame(tablero8List, new List<string>(), false);


                double price = priceTablero2 + priceTablero3 + priceTablero4 + priceTablero5 + priceTablero6 + priceTablero7 + priceTablero8;
                // Board one is priced with multiple set only when all other boards sum to zero.
                if (price > 0)
                {
                    priceTablero1 = GetIndividualPriceByGame(tablero1List, tablero1ListStars, false);
                }
                else
                {
                    priceTablero1 = GetIndividualPriceByGame(tablero1List, tablero1ListStars, true);
                }
                
                price += priceTablero1;


                // The bet count is derived back from the total by a per-game factor and truncated:
                // Euromillones at 5.0 gives 2 bets, Bonoloto at 1.5 gives 3. Games not listed keep
                // their previous count.
                switch (_tipoJuego)
                {
                    case TipoJuego.Bonoloto:
                        _numeroApuestas = (int)(price * 2);
                        break;
                    case TipoJuego.Gordo:
                        _numeroApuestas = (int)(price / 1.5);
                        break;
                    case TipoJuego.Primitiva:
                        _numeroApuestas = (int)price;
                        break;
                    case TipoJuego.Euromillones:
                        _numeroApuestas = (int)(price / 2.5);
                        break;
                }

                // Manual total is (sum of boards + joker) × dates.
                _precio.Text = ((price + _joker) * fechasCount).ToString() + "€";
                _numeroApuestasTextView.Text = _numeroApuestas.ToString();
            }
        }

        /// <summary>
        /// Prices one board from its sizes: Bonoloto and Primitiva use the number count and the
        /// multiple flag, Euromillones numbers and stars, Gordo numbers and _clave; any other game
        /// yields 0.
        /// </summary>
        public double GetIndividualPriceByGame(List<int> tableroList, List<string> tableroStars, bool multiple)
        {
            switch (_tipoJuego)
            {
                case TipoJuego.Bonoloto:
                    return PreciosUtil.ObtenerPrecioBonoloto(tableroList.Count, multiple);
                case TipoJuego.Euromillones:
                    return PreciosUtil.ObtenerPrecioEuromillones(tableroList.Count, tableroStars.Count);
                case TipoJuego.Primitiva:
                    return PreciosUtil.ObtenerPrecioPrimitiva(tableroList.Count, multiple);
                case TipoJuego.Gordo:
                    return PreciosUtil.ObtenerPrecioElGordo(tableroList.Count, _clave);

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Delegates to ClienteUtilsAndroid with this activity as context.
        /// </summary>
        public void GetBornDate()
        {
            ClienteUtilsAndroid.SetBornDate(this);
        }
        



    }
}
