/*
 * Base activity for the bet-preview screens: it reads the game, the draw dates and the chosen date
 * from the launching Intent, and shows a horizontal calendar of draws. It keeps the price and
 * bet-count labels in step with the selected dates and boards. OnCreate sets the defaults, and
 * SetResources must then be called with the game type to wire the buttons, load draws from the
 * Intent or the service, attach the CalendarAdapter and schedule the first GetPrice. GetPrice runs
 * again whenever the calendar raises FechaHandler or automatic mode is chosen. Pressing play
 * validates the bet and calls the overridable GetWebView to build url, then CheckMoney either
 * opens the payment screen or offers a top-up.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using CalnoNex.BDLocal;
using CalnoNex.Utils;
using System;
using System.Collections.Generic;
using SelviRel.Adapters;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Enums;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using System.Threading.Tasks;

namespace SelviRel.Activities
{
    /// <summary>
    /// Holds the state of one play: mode, bet count, key number, joker amount, Intent payloads, and
    /// up to eight number boards with up to five star lists.
    /// </summary>
    [Activity(Label = "BasePrevioActivity2", Theme = "@style/AppTheme")]
    public class BasePrevioActivity2 : BaseActivity
    {
        protected TipoJuego _tipoJuego;
        /// <summary>
        /// Static, so one service instance is shared by every instance of this activity and is
        /// replaced on each OnCreate.
        /// </summary>
        protected static IJuegosService _service;
        protected static IUsuarioService _userService;
        protected bool _automatico, _primera_fecha;
        /// <summary>
        /// OnCreate and SetResources both reset _clave to -1, and it is passed as-is to the Gordo
        /// price calculation. In GetPrice, _joker is added once per date on top of the board total.
        /// </summary>
        protected int _numeroApuestas, _clave, _joker;
        /// <summary>
        /// Hold the raw Intent extras, or the literal "Error" when an extra is missing;
        /// SetResources tests _sorteosJSON against that value.
        /// </summary>
        protected string _juegoID, _sorteosJSON, _fecha_elegidaJSON;
        protected List<Juegos> _sorteos;
        protected Button _automatico_btn, _manual_btn;
        protected TextView _saldo, _precio, _numeroApuestasTextView, _jugar_btn;
        protected RecyclerView _recyclerView;
        protected CalendarAdapter _calendarAdapter;
        /// <summary>
        /// Selected numbers per board for manual mode; boards 6 to 8 have no star list and are
        /// priced with an empty one.
        /// </summary>
        protected List<int> tablero1List, tablero2List, tablero3List, tablero4List, tablero5List, tablero6List, tablero7List, tablero8List;
        protected List<string> tablero1ListStars, tablero2ListStars, tablero3ListStars, tablero4ListStars, tablero5ListStars;
        /// <summary>
        /// url stays null until GetWebView sets it, and CheckMoney uses null to decide whether a
        /// payment page can open.
        /// </summary>
        protected string _fecha, url;

        /// <summary>
        /// The defaults select automatic mode with one bet, so GetPrice shows a single-bet price
        /// until the user changes something.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Window.DecorView.SetBackgroundColor(Color.White);
            _service = new JuegosService();
            _userService = new UsuarioService();
            _automatico = true;
            _primera_fecha = true;
            _numeroApuestas = 1;
            _clave = -1;
            _joker = 0;
        }

        /// <summary>
        /// Being async void, callers cannot await it: code after the call runs before the draws,
        /// adapter and balance are loaded, and exceptions do not reach the caller. Handlers are
        /// added with +=, so calling it twice on the same activity attaches each handler twice.
        /// </summary>
        public async void SetResources(TipoJuego tipoJuego)
        {
            _tipoJuego = tipoJuego;
            _clave = -1;
            // A missing extra becomes "Error" instead of null, which is the value checked further
            // down.
            _juegoID = Intent.GetStringExtra("juegoID") ?? "Error";
            _sorteosJSON = Intent.GetStringExtra("fechas") ?? "Error";
            _fecha_elegidaJSON = Intent.GetStringExtra("fecha_elegida") ?? "Error";

            _precio = FindViewById<TextView>(Resource.Id.precios);
            _saldo = FindViewById<TextView>(Resource.Id.saldo_actual);
            _numeroApuestasTextView = FindViewById<TextView>(Resource.Id.numeroApuestasTextView);
            _automatico_btn = FindViewById<Button>(Resource.Id.automatico_btn);
            _manual_btn = FindViewById<Button>(Resource.Id.manual_btn);
            _jugar_btn = FindViewById<TextView>(Resource.Id.jugar_btn);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.reciclerView);

            LinearLayoutManager layoutManager = new LinearLayoutManager(this);
            layoutManager.Orientation = LinearLayoutManager.Horizontal;
            _recyclerView.SetLayoutManager(layoutManager);

            // New empty boards mean manual pricing starts from zero selections.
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

            // Shows one bet at the base price before any dates are known; GetPrice later
            // overwrites this label.
            _precio.Text = PreciosUtil.GetPriceByGame(_tipoJuego).ToString() + "€";

            // Only the automatic and play buttons get a handler here; _manual_btn is not wired in
            // this method.
            _automatico_btn.Click += delegate { ClickButtonAutomatic(_automatico_btn); };
            _jugar_btn.Click += delegate { ClickButtonJugar(_jugar_btn); };

            // When the caller passed the draw list, no service call is made and the first-date
            // flag is derived from the chosen date. Otherwise draws are fetched behind a
            // non-cancellable progress dialog, and _primera_fecha keeps the true set in OnCreate.
            if (_sorteosJSON != "Error")
            {
                _sorteos = JSON.DeserializeSorteosJSON(_sorteosJSON);
                _primera_fecha = SorteoUtils.EsPrimeraFecha(_sorteos, _fecha_elegidaJSON);
            }
            else
            {
                ProgressDialog pr = new ProgressDialog(this);
                pr.SetMessage("Obteniendo sorteos disponibles");
                pr.SetCancelable(false);
                pr.Show();

                _sorteos = await _service.ObtenerJuegos(JuegoUtils.ObtenerJuegoID(_tipoJuego));

                pr.Dismiss();
            }

            // The adapter is built inside Task.Run on a thread-pool thread, then attached on the
            // UI thread.
            await Task.Run(() =>
            {
                _calendarAdapter = new CalendarAdapter(this, _sorteos, _fecha_elegidaJSON, _primera_fecha, _tipoJuego);
            });
            _recyclerView.SetAdapter(_calendarAdapter);

            // Needs _calendarAdapter and its dates, which fill in as the rows are bound, so it is
            // posted to run after the calendar's layout.
            _recyclerView.Post(GetPrice);

            // The balance is fetched after the adapter is attached, so the calendar shows before
            // this await completes.
            _saldo.Text = await ClienteUtilsAndroid.saldoCliente();
            // Each date change raised by the calendar reprices the play with the new dates count.
            _calendarAdapter.FechaHandler += delegate
            {
                GetPrice();
            };
        }

        /// <summary>
        /// Switching to automatic discards any manual bet count, resets it to one and then
        /// reprices.
        /// </summary>
        public void ClickButtonAutomatic(View v)
        {
            _automatico = true;
            _automatico_btn.SetTextColor(Color.ParseColor("#FFFFFF"));
            _automatico_btn.SetBackgroundResource(Resource.Drawable.round_clickbutton_green);
            _manual_btn.SetTextColor(ColorUtilsAndroid.GetColorBluePrimary());
            _manual_btn.SetBackgroundResource(Resource.Drawable.round_clickbutton_blue);
            _numeroApuestas = 1;
            GetPrice();
        }

        public void ClickButtonJugar(View v)
        {
            // Reads back the total that GetPrice wrote to the label, minus the € sign, so the
            // checks below use the displayed amount.
            double cantidad_actual = double.Parse(_precio.Text.Replace("€", String.Empty));
            if (cantidad_actual < 1 && _tipoJuego == TipoJuego.Bonoloto)
            {
                Toast.MakeText(this, "En Bonoloto sólo puedes realizar jugadas de una apuesta si es semanal", ToastLength.Long).Show();
                return;
            }

            if (_tipoJuego == TipoJuego.Bonoloto)
            {
                // Bonoloto passes only when JuegoUtils accepts the first draw's date, the bet
                // count and the selected dates; other games need at least one bet. Both accepted
                // paths call GetWebView before CheckMoney, so url may already be set there.
                if (JuegoUtils.CheckBonolotoSemanal(_sorteos[0].fecha, _numeroApuestas, _calendarAdapter.fechas))
                    GetWebView();
                else
                {
                    Toast.MakeText(this, "En Bonoloto sólo puedes realizar jugadas de una apuesta si es semanal", ToastLength.Long).Show();
                    return;
                }
            }
            else if (_numeroApuestas > 0)
                GetWebView();
            else
                return;

            // Reached only after GetWebView ran in one of the branches above; each rejected case
            // returns first.
            CheckMoney(cantidad_actual);
        }

        /// <summary>
        /// Compares the global client balance with the displayed total. On a shortfall, the top-up
        /// choice stores the current url in a CestaBD row before opening Ingresar. With enough
        /// balance, it opens TPV_Virtual with request code 2.
        /// </summary>
        void CheckMoney(double cantidad_actual)
        {
            if (Constants.cliente.saldoAvanzado.saldo_total < cantidad_actual)
            {
                var alert = new AlertDialog.Builder(this);
                alert.SetTitle("Saldo insuficiente");
                alert.SetMessage("No tienes saldo suficiente para realizar la jugada. ¿Qué quieres hacer?");
                alert.SetPositiveButton("Ingresar saldo", (senderAlert, args) => 
                {
                    CestaBD cesta = new CestaBD();
                    cesta.url = url;
                    Constants.bdLocal.AgregarCesta(cesta);

                    Intent ingresar = new Intent(this, typeof(Ingresar));
                    StartActivity(ingresar);
                });

                alert.SetNegativeButton("Nada", (senderAlert, args) => { });

                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                // Builds the url lazily when the play path skipped GetWebView; it stays null while
                // the birth date is asked for, and then no payment page opens.
                if(url == null)
                    GetWebView();
                if (url == null)
                    return;
                Intent tpv_view = new Intent(this, typeof(TPV_Virtual));
                tpv_view.PutExtra("url", url);
                tpv_view.PutExtra("titulo", "Resumen compra");
                StartActivityForResult(tpv_view, 2);
            }
        }

        /// <summary>
        /// Empty here, so unless an override assigns url, it stays null and CheckMoney returns
        /// without opening a payment page.
        /// </summary>
        public virtual void GetWebView()
        {
        }

        /// <summary>
        /// Drawable for the selected-button style: Euromillones and Gordo have their own, and every
        /// other game type falls back to the red one.
        /// </summary>
        public int GetColorResourceByGame()
        {
            switch (_tipoJuego)
            {
                case TipoJuego.Euromillones:
                    return Resource.Drawable.round_clickbutton_green;
                case TipoJuego.Gordo:
                    return Resource.Drawable.round_clickbutton_orange;
                default:
                    return Resource.Drawable.round_clickbutton_red;
            }
        }

        /// <summary>
        /// The default branch covers every game type other than Euromillones and Gordo.
        /// </summary>
        public Color GetColorByGame()
        {
            switch (_tipoJuego)
            {
                case TipoJuego.Euromillones:
                    return Color.ParseColor("#0269E2");
                case TipoJuego.Gordo:
                    return Color.ParseColor("#C9172A");
                default:
                    return Color.ParseColor("#00B159");
            }
        }

        /// <summary>
        /// Requires _calendarAdapter, so it can only run after SetResources has attached it.
        /// Automatic mode shows (unit price × bets + _joker) × dates: with a unit price of 1, 2
        /// bets, no joker and 3 dates, the label reads 6€. Manual mode prices each board, sums
        /// them, derives the bet count from that total and shows (total + _joker) × dates.
        /// </summary>
        public void GetPrice()
        {
            int fechasCount = _calendarAdapter.fechas.Count;
            _numeroApuestasTextView.Text = _numeroApuestas.ToString();
            if (_automatico)
                _precio.Text = ((PreciosUtil.GetPriceByGame(_tipoJuego) * _numeroApuestas) + _joker) * fechasCount + "€";
            else
            {
                double priceTablero3 = 0;
                double priceTablero2 = 0;
                double priceTablero5 = 0;
                double priceTablero4 = 0;
                double priceTablero6 = 0;
                double priceTablero7 = 0;
                double priceTablero8 = 0;
                double priceTablero1 = 0;

                // Boards 2 to 8 are always priced as non-multiple.
                priceTablero2 = GetIndividualPriceByGame(tablero2List, tablero2ListStars, false);
                priceTablero3 = GetIndividualPriceByGame(tablero3List, tablero3ListStars, false);
                priceTablero4 = GetIndividualPriceByGame(tablero4List, tablero4ListStars, false);
                priceTablero5 = GetIndividualPriceByGame(tablero5List, tablero5ListStars, false);
                priceTablero6 = GetIndividualPriceByGame(tablero6List, new List<string>(), false);
                priceTablero7 = GetIndividualPriceByGame(tablero7List, new List<string>(), false);
                priceTablero8 = GetIndividualPriceByGame(tablero8List, new List<string>(), false);

                double precioTableros = priceTablero2 + priceTablero3 + priceTablero4 + priceTablero5 + priceTablero6+ 
                    priceTablero7 + priceTablero8;

                // Board 1 is priced as multiple only when it is the sole board with a price, that
                // is when the other boards total 0.
                if (precioTableros > 0)
                    priceTablero1 = GetIndividualPriceByGame(tablero1List, tablero1ListStars, false);
                else
                    priceTablero1 = GetIndividualPriceByGame(tablero1List, tablero1ListStars, true);

                precioTableros += priceTablero1;
                // Turns the total back into a bet count by dividing by a fixed per-bet amount and
                // truncating. Gordo 4.0 / 1.5 = 2.67 gives 2, Euromillones 7.5 / 2.5 gives 3, and
                // Bonoloto multiplies by 2. Any other game type keeps its previous
                // _numeroApuestas.
                switch (_tipoJuego)
                {
                    case TipoJuego.Bonoloto:
                        _numeroApuestas = (int)(precioTableros * 2);
                        break;
                    case TipoJuego.Gordo:
                        _numeroApuestas =(int)(precioTableros / 1.5);
                        break;
                    case TipoJuego.Primitiva:
                        _numeroApuestas = (int)precioTableros;
                        break;
                    case TipoJuego.Euromillones:
                        _numeroApuestas = (int)(precioTableros / 2.5);
                        break;
                }
                // _joker is added once per date, not once per board.
                _precio.Text = (precioTableros + _joker) * fechasCount + "€";
                _numeroApuestasTextView.Text = _numeroApuestas.ToString();
            }
        }

        /// <summary>
        /// Dispatches to PreciosUtil by game. Only Bonoloto and Primitiva use multiple, only
        /// Euromillones uses the star count, and Gordo uses the activity-wide _clave rather than
        /// anything per board. Unknown types cost 0.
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
        /// Delegates to ClienteUtilsAndroid, passing this activity.
        /// </summary>
        public void GetBornDate()
        {
            ClienteUtilsAndroid.SetBornDate(this);
        }
    }
}
