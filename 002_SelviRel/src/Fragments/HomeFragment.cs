/*
 * Shows the home screen: a list of available games with pull-to-refresh, plus a promotional board
 * chosen by the app version. The list is filled first from the locally saved copy and then from
 * the games service, whose result is saved again for the next start. Tapping a game opens the
 * screen for that game type, passing every date of the same game. In the Venezuela version, a
 * board lets the user pick from 1 to 5 plays, prices a bet on all jackpot games, and either goes
 * to payment or, when the balance is too low, stores the bet in a local basket and opens the
 * top-up screen.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Widget;
using RalsaRex;
using RalsaRex.Services;
using System.Collections.Generic;
using SelviRel.Adapters;
using SelviRel.utils;
using Android.Util;
using SelviRel.Activities.Settings;
using Android.Graphics.Drawables;
using Plugin.CurrentActivity;
using Android.App;
using Android.Content;
using RalsaRex.Utils;
using Android.Gms.Auth.Api.Phone;
using Android.Media;
using Android.Views.InputMethods;
using SelviRel.Activities;
using Android.Widget;
using Android.Net.Http;
using CalnoNex.BDLocal;
using FloatingSearchViewLibrary.Suggestions.Model;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Content.Res;
using RalsaRex.Enums;
using Newtonsoft.Json;
using RalsaRex.Models;
using RalsaRex.Utils;
using RalsaRex.Enums;
using System.Linq;
using Android.Views.InputMethods;
using Newtonsoft.Json;
using Android.Gms.Tasks;
using Java.Lang;
using Android.Net;
using SelviRel.utils;

namespace SelviRel.Fragments
{
    public class HomeFragment : Android.Support.V4.App.Fragment
    {
        private const string ARG_SECTION_NUMBER = "section_number";
        /// <summary>
        /// The field is static, so every instance shares one service. It is replaced with a new one
        /// each time any instance runs OnCreate.
        /// </summary>
        private static IJuegosService _service;
        private SwipeRefreshLayout juegosSwipeRefreshLayout;
        private List<Juegos> juegosList;
        private ListView listViewJuegos;
        private HomeScreenAdapter gamesAdapter;
        private ImageView imageSinJuegos;
        private View rootView;

        #region Tablero
        private ImageView _btnMenosJugadas;
        private ImageView _btnMasJugadas;
        private TextView _numJugadas;
        private TextView _btnJugarBotes;

        /// <summary>
        /// The number of plays chosen on the green board. It stays between MIN_JUGADAS_BOTE and
        /// MAX_JUGADAS_BOTE.
        /// </summary>
        private int _currentJugadas;
        private const int MAX_JUGADAS_BOTE = 5;
        private const int MIN_JUGADAS_BOTE = 1;

        private TextView _btnDescargar;
        private ImageView _btnCerrar;
        private RelativeLayout _layoutLila;
        #endregion

        public static HomeFragment newInstance(int sectionNumber)
        {
            HomeFragment fragment = new HomeFragment();
            Bundle args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            fragment.Arguments = args;
            return fragment;
        }

        public HomeFragment()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _service = new JuegosService();
            juegosList = new List<Juegos>();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            // The inflated view is kept in rootView. Later calls return it as it is, so the
            // handlers are wired only once per fragment instance.
            if (rootView == null)
            {
                // Only the Venezuela version gets the green play board. Every other version gets
                // the lilac board and the closable Lite banner.
                if (Constants.VersionApp.Equals(TipoVersion.Venezuela))
                {
                    rootView = inflater.Inflate(Resource.Layout.fragment_home_venezuela, container, false);
                    IniciarTableroVerde();
                }
                else
                {
                    rootView = inflater.Inflate(Resource.Layout.fragment_home, container, false);
                    IniciarTableroLila();
                    SetBannerLiteAction();
                }

                juegosSwipeRefreshLayout = rootView.FindViewById<SwipeRefreshLayout>(Resource.Id.juegosSwipeRefreshLayout);
                imageSinJuegos = rootView.FindViewById<ImageView>(Resource.Id.imgJuegosNull);
                listViewJuegos = rootView.FindViewById<ListView>(Resource.Id.listViewJuegos);

                // The saved list is shown at once. ObtenerJuegos then replaces the adapter when
                // the network answer arrives.
                RecuperarJuegosBD();
                ObtenerJuegos();

                juegosSwipeRefreshLayout.Refresh += delegate
                {
                    ObtenerJuegos();
                };

                listViewJuegos.ItemClick += (AbrirJuego);

                // Removing the divider and setting its height to zero leaves no gap between rows.
                listViewJuegos.Divider = null;
                listViewJuegos.DividerHeight = 0;

                return rootView;
            }

            return rootView;

        }

        private void IniciarTableroLila()
        {
            var _tableroLila = rootView.FindViewById<RelativeLayout>(Resource.Id.tableroLila);
            _tableroLila.Visibility = ViewStates.Visible;
            _tableroLila.Click += delegate
            {
                // The web page opens only when TryOpenFullVersion returns false.
                if (!MethodUtils.TryOpenFullVersion(this.Activity))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse("https://app.example/app-para-android.html");
                    Intent intent = new Intent(Intent.ActionView, uri);
                    Context.StartActivity(intent);
                }
            };
        }

        private void SetBannerLiteAction()
        {
            var _bannerLite = rootView.FindViewById<ImageView>(Resource.Id.btnBannerLiteHome);
            _bannerLite.Click += HomeFragment_Click;
        }

        /// <summary>
        /// This hides the whole banner layout, not just the image that was tapped. Nothing in this
        /// class shows it again.
        /// </summary>
        private void HomeFragment_Click(object sender, EventArgs e)
        {
            var _layoutBanner = rootView.FindViewById<RelativeLayout>(Resource.Id.layoutBannerLite);
            _layoutBanner.Visibility = ViewStates.Gone;
        }

        private void IniciarTableroVerde()
        {
            _btnJugarBotes = (TextView)rootView.FindViewById(Resource.Id.btnJugarBotes);
            _btnMasJugadas = (ImageView)rootView.FindViewById(Resource.Id.btnMasJugadas);
            _btnMenosJugadas = (ImageView)rootView.FindViewById(Resource.Id.btnMenosJugadas);
            _numJugadas = (TextView)rootView.FindViewById(Resource.Id.numJugadas);

            _currentJugadas = 1;
            _numJugadas.Text = _currentJugadas.ToString();

            _btnMasJugadas.Click += delegate
            {
                // Presses beyond the limit leave the count unchanged, but the label is still
                // rewritten.
                if (_currentJugadas < MAX_JUGADAS_BOTE)
                {
                    _currentJugadas++;
                }

                _numJugadas.Text = _currentJugadas.ToString();
            };



            _btnMenosJugadas.Click += delegate
            {
                if (_currentJugadas > MIN_JUGADAS_BOTE)
                {
                    _currentJugadas--;
                }

                _numJugadas.Text = _currentJugadas.ToString();
            };

            _btnJugarBotes.Click += async delegate
            {
                // Each of the three games costs its price times the number of plays. Bonoloto is
                // charged for two plays when only one is chosen. For example, with 1 play the
                // total is Euromillones + Primitiva + Gordo + 2 × Bonoloto. With 3 plays it is 3 ×
                // each of the four prices.
                double preciototal = Constants.PrecioEuromillones * _currentJugadas + Constants.PrecioPrimitiva * _currentJugadas + Constants.PrecioElGordo * _currentJugadas;
                if (_currentJugadas == 1)
                {
                    preciototal += Constants.PrecioBonoloto * 2;
                }
                else
                {
                    preciototal += Constants.PrecioBonoloto * _currentJugadas;
                }

                // The check uses saldo_total of the global client. If the balance equals the price
                // exactly, the bet goes ahead.
                if (Constants.cliente.saldoAvanzado.saldo_total < preciototal)
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(Context);
                    var dialog = alert.Create();
                    dialog.SetTitle("Saldo insuficiente");
                    dialog.SetIcon(Resource.Drawable.menu_historico);
                    dialog.SetMessage("No tienes saldo suficiente para realizar la jugada. ¿Qué quieres hacer?");
                    // Before opening the top-up screen, the price and the bet URL are saved as a
                    // basket entry in the local database, so the bet can be found after money is
                    // added. Request code 1 marks the return from that screen.
                    dialog.SetButton("Ingresar saldo", async (c, ev) =>
                    {
                        Intent ingresarActivity = new Intent(Context, typeof(Ingresar));

                        CestaBD cesta = new CestaBD();
                        cesta.precio = preciototal;

                        cesta.url = await JuegoUtils.CrearApuestaTodosLosBotesAsync(_currentJugadas);

                        Constants.bdLocal.AgregarCesta(cesta);
                        StartActivityForResult(ingresarActivity, 1);

                    });

                    dialog.SetButton2("Nada", (senderAlert, args) =>
                        {
                        });
                    dialog.Show();
                    return;
                }
                else
                {
                    // With enough balance, the bet URL opens directly in TPV_Virtual under request
                    // code 100. The extra "esBote" marks this as a jackpot purchase.
                    string url = await JuegoUtils.CrearApuestaTodosLosBotesAsync(_currentJugadas);

                    Intent tpv = new Intent(Context, typeof(TPV_Virtual));
                    tpv.PutExtra("url", url);
                    tpv.PutExtra("titulo", "Resumen compra");
                    tpv.PutExtra("esBote", "extras");
                    StartActivityForResult(tpv, 100);
                }
            };
        }

        /// <summary>
        /// The argument -1 is passed as it stands to the service. A non-null answer is saved as
        /// JSON and replaces the adapter. A null answer hides the list and shows the empty-state
        /// image. The refresh spinner is stopped in both cases.
        /// </summary>
        public async void ObtenerJuegos()
        {
            juegosList = await _service.ObtenerJuegos(-1);
            if (juegosList != null)
            {
                BD.saveJuegosList(JSON.SerializeJSON(juegosList), Activity);
                listViewJuegos.Visibility = ViewStates.Visible;
                imageSinJuegos.Visibility = ViewStates.Gone;
                listViewJuegos = rootView.FindViewById<ListView>(Resource.Id.listViewJuegos);
                gamesAdapter = new HomeScreenAdapter(Activity, juegosList);
                listViewJuegos.Adapter = gamesAdapter;
            }
            else
            {
                listViewJuegos.Visibility = ViewStates.Gone;
                imageSinJuegos.Visibility = ViewStates.Visible;
            }
            juegosSwipeRefreshLayout.Refreshing = false;
        }

        public void RecuperarJuegosBD()
        {
            // Nothing is shown from storage when no list has been saved. The list then stays empty
            // until ObtenerJuegos finishes.
            if (BD.hasJuegosListSaved(Activity))
            {
                listViewJuegos = rootView.FindViewById<ListView>(Resource.Id.listViewJuegos);
                gamesAdapter = new HomeScreenAdapter(Activity, BD.getJuegosList(Activity));
                listViewJuegos.Adapter = gamesAdapter;
            }
        }

        private void AbrirJuego(object sender, AdapterView.ItemClickEventArgs e)
        {
           
                // In the Lite version, tapping a game tries to open the full app. Only if that
                // fails is the download prompt shown. No game screen opens either way.
                if (Constants.VersionApp == TipoVersion.Lite)
                {
                    if (!MethodUtils.TryOpenFullVersion(this.Activity))
                    {
                        LiteVersion.MostrarDescargaLite(this.Activity, "Para poder jugar");
                    }
                    return;
                }
                bool ok = true;
                Intent i = new Intent();
                // Ids 6, 7 and 8 all open the same lottery screen. Id 11 also passes the draw id.
                // Any other id sets ok to false, so the tap is ignored.
                switch (gamesAdapter[e.Position].juego_id)
                {
                    case 1:
                        i = new Intent(Activity, typeof(PrevioBonoloto));
                        break;
                    case 3:
                        i = new Intent(Activity, typeof(PrevioEuromillones));
                        break;
                    case 4:
                        i = new Intent(Activity, typeof(PrevioPrimitiva));
                        break;
                    case 5:
                        i = new Intent(Activity, typeof(PrevioGordo));
                        break;
                    case 6:
                        i = new Intent(Activity, typeof(PrevioLoteria));
                        break;
                    case 7:
                        i = new Intent(Activity, typeof(PrevioLoteria));
                        break;
                    case 8:
                        i = new Intent(Activity, typeof(PrevioLoteria));
                        break;
                    case 11:
                        i = new Intent(Activity, typeof(TableroQuiniela));
                        i.PutExtra("sorteoID", gamesAdapter[e.Position].id.ToString());
                        break;
                    default:
                        ok = false;
                        break;
                }
                if (ok)
                {
                    // The dates are taken from juegosList, the last list returned by the service,
                    // not from the adapter. For example, tapping a row with juego_id 4 passes
                    // every entry whose juego_id is 4.
                    i.PutExtra("fechas", RalsaRex.Utils.JSON.SerializeJSON(juegosList.Where(x => x.juego_id == gamesAdapter[e.Position].juego_id).ToList()));
                    i.PutExtra("fecha_elegida", gamesAdapter[e.Position].fecha);
                    StartActivityForResult(i, 3);
                }
            
        }

        /// <summary>
        /// Only estado -1, which shows the scanner's own message, and estado 1, which offers the
        /// Ingresar screen under request code 2, produce a dialog. Other states show nothing.
        /// </summary>
        public void ShowModalScanner(Scanner scanResult)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(Activity);

            switch (scanResult.estado)
            {
                case -1:
                    alert.SetTitle("Ups..");
                    alert.SetMessage(scanResult.mensaje);

                    alert.SetNeutralButton("Aceptar", (senderAlert, args) =>
                    {
                    });
                    Dialog dialog0 = alert.Create();
                    dialog0.Show();
                    break;
                case 1:
                    alert.SetTitle("Ups..");
                    alert.SetMessage("Aún no se ha realizado el sorteo.");

                    alert.SetNeutralButton("Aceptar", (senderAlert, args) =>
                    {
                        Intent i = new Intent(Context, typeof(Ingresar));
                        StartActivityForResult(i, 2);
                    });

                    Dialog dialog1 = alert.Create();
                    dialog1.Show();
                    break;
            }
        }

        /// <summary>
        /// No request code is handled here, so results for codes 1, 2, 3 and 100 only reach the
        /// base class.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
