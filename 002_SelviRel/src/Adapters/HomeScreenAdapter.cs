/*
 * Fills the home screen list with one card per upcoming draw and turns each card's buttons into
 * one-tap random bets. GetView inflates a card per call, using its own layout for position 0, and
 * shows the name, date and jackpot text. Per juego_id it wires both play buttons to build a random
 * bet, encoded as JSON in the query string of a preview URL. Those handlers, and ObtenerDecimos
 * for the ticket-based draws, all end in ClickJugadaRapida, which checks app version, balance and
 * birth date before opening checkout for a result under request code 100. Random choices share the
 * static _rnd.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using SelviRel.Activities.Games;
using SelviRel.utils;
using static RalsaRex.Constants;
using RalsaRex.Enums;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;

namespace SelviRel.Adapters {
    public class HomeScreenAdapter : BaseAdapter<Juegos> {
        List<Juegos> items;
        Activity context;
        /// <summary>
        /// Static, yet replaced by each new adapter; it drives the Quiniela picks and the ticket
        /// choice in ObtenerDecimos.
        /// </summary>
        private static Random _rnd;
        IJuegosService _juegoService;

        public HomeScreenAdapter(Activity context, List<Juegos> items) : base() {
            this.context = context;
            this.items = items;
            _rnd = new Random();
            // Used only by ObtenerDecimos to fetch ticket stock.
            _juegoService = new JuegosService();
        }

        public override long GetItemId(int position) {
            return position;
        }

        public override Juegos this[int position] {
            get { return items[position]; }
        }

        public override int Count {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent) {
            var item = items[position];
            var view = convertView;

            string url;

            // A new view is inflated on every call, so the handlers added below belong to this
            // view alone; the first row gets its own card layout.
            if (position == 0) {
                view = context.LayoutInflater.Inflate(Resource.Layout.homeScreen_card_gordo, null);
            } else {
                view = context.LayoutInflater.Inflate(Resource.Layout.homeScreen_card_johnslee, null);
            }

            view.FindViewById<TextView>(Resource.Id.txtNombreSorteo).Text = JuegoUtils.ObtenerNombreSorteo(item.juego_id).ToUpper();
            // The date is parsed and reformatted for display only; the raw item.fecha string is
            // what goes into every bet URL below.
            view.FindViewById<TextView>(Resource.Id.txtFechaSorteo).Text = CalendarioUtils.ObtenerFechaCompleta(CalendarioUtils.ObtenerFechaDatetime(item.fecha));

            // Without a jackpot the line is set to Gone, so it takes no space in the card.
            if (item.TieneBote) {
                view.FindViewById<TextView>(Resource.Id.txtAcumulado).Text = item.mensaje;
            } else {
                view.FindViewById<TextView>(Resource.Id.txtAcumulado).Visibility = ViewStates.Gone;
            }
            
            // The whole card opens the shared-bet screen with request code 100, the same code
            // checkout uses.
            view.FindViewById<LinearLayout>(Resource.Id.layoutJuego).Click += (s, e) => {
                if (VersionApp.Equals(TipoVersion.Lite)) {
                    LiteVersion.MostrarDescargaLite(context);
                } else {
                    var intent = new Intent(context, typeof(JugarConPenyaActivity));
                    context.StartActivityForResult(intent, 100);
                }
            };

            // In the Lite build the scan button becomes a store action. If the full version cannot
            // be opened, the context is cast to MainActivity to open the scanner, so in Lite mode
            // the adapter must be hosted by MainActivity or the click throws InvalidCastException.
            // The quick-play row is hidden.
            if (VersionApp.Equals(TipoVersion.Lite)) {
                var btnEscanear = view.FindViewById<Button>(Resource.Id.btnEscanear);
                btnEscanear.Text = "Almacenar";
                btnEscanear.Click += (s, e) => {
                    if (!MethodUtils.TryOpenFullVersion(context)) {
                        var mainActivity = (MainActivity)context;
                        mainActivity.OpenScanner();
                    }
                };

                view.FindViewById<LinearLayout>(Resource.Id.layoutJuegaRapido).Visibility = ViewStates.Gone;
            }

            // Each case sets the icon and wires both btnJugar and btnObtenerDecimos to the same
            // behaviour, with fresh random numbers on every tap. An id with no case gets no
            // handlers and keeps the layout's default icon.
            switch (item.juego_id) {
                case (int)JuegoUtils.Juegos.Primitiva:
                    view.FindViewById<ImageView>(Resource.Id.imgIconJuego).SetImageResource(Resource.Mipmap.ic_primitiva_color_round);

                    view.FindViewById<ImageView>(Resource.Id.btnJugar).Click += (s, e) => {
                        // Two independent random boards make up this bet, priced at 1 per board, 2 in
                        // all as sent to the server. Each board is sorted so the numbers go out in
                        // ascending order.
                        var numerosAleatorios1 = TableroUtils.BonolotoPrimitivaAleatorio();
                        Task.Delay(1);
                        var numerosAleatorios2 = TableroUtils.BonolotoPrimitivaAleatorio();

                        numerosAleatorios1.Sort();
                        numerosAleatorios2.Sort();

                        // The preview URL is built by concatenation: the draw date is the single
                        // entry of sorteos, the price is 2 and the two boards become numeros
                        // arrays. The price in the JSON must match the amount passed to
                        // ClickJugadaRapida, because only that amount is checked against the
                        // balance.
                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":4,\"sorteos\":[\"" + item.fecha + "\"],\"precio\":2,\"abono\":false,\"apuestas\":[{\"numeros\":[" +
                            string.Join(",", numerosAleatorios1.ToArray()) + "]},{\"numeros\":[" + string.Join(",", numerosAleatorios2.ToArray()) + "]}]}]";

                        ClickJugadaRapida(url, 2, item.juego_id);
                    };

                    // Builds the same bet as btnJugar, with its own random boards.
                    view.FindViewById<TextView>(Resource.Id.btnObtenerDecimos).Click += (s, e) => {
                        var numerosAleatorios1 = TableroUtils.BonolotoPrimitivaAleatorio();
                        Task.Delay(1);
                        var numerosAleatorios2 = TableroUtils.BonolotoPrimitivaAleatorio();

                        numerosAleatorios1.Sort();
                        numerosAleatorios2.Sort();

                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":4,\"sorteos\":[\"" + item.fecha + "\"],\"precio\":2,\"abono\":false,\"apuestas\":[{\"numeros\":[" + 
                            string.Join(",", numerosAleatorios1.ToArray()) + "]},{\"numeros\":[" + string.Join(",", numerosAleatorios2.ToArray()) + "]}]}]";

                        ClickJugadaRapida(url, 2, item.juego_id);
                    };
                    break;
                case (int)JuegoUtils.Juegos.Euromillones:
                    view.FindViewById<ImageView>(Resource.Id.imgIconJuego).SetImageResource(Resource.Mipmap.ic_euromillon_color_round);

                    view.FindViewById<TextView>(Resource.Id.btnObtenerDecimos).Click += (s, e) => {
                        // Builds one board. Main numbers and stars are drawn and sorted apart, so
                        // a draw of 40,3,12 goes out as [3,12,40]. Both arrays share one apuestas
                        // entry priced at 2.5.
                        var numerosAleatorios1 = TableroUtils.EuromillonesAleatorio();
                        var estrellasAleatorias1 = TableroUtils.EuromillonesEstrellasAleatorio();

                        numerosAleatorios1.Sort();
                        estrellasAleatorias1.Sort();

                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":3,\"sorteos\":[\"" + item.fecha + "\"],\"precio\":2.5,\"abono\":false,\"apuestas\":[{\"numeros\":[" +
                            string.Join(",", numerosAleatorios1.ToArray()) + "],\"estrellas\":[" + string.Join(",", estrellasAleatorias1.ToArray()) + "]}]}]";

                        ClickJugadaRapida(url, 2.5, item.juego_id);
                    };

                    view.FindViewById<ImageView>(Resource.Id.btnJugar).Click += (s, e) => {
                        var numerosAleatorios1 = TableroUtils.EuromillonesAleatorio();
                        var estrellasAleatorias1 = TableroUtils.EuromillonesEstrellasAleatorio();

                        numerosAleatorios1.Sort();
                        estrellasAleatorias1.Sort();

                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":3,\"sorteos\":[\"" + item.fecha + "\"],\"precio\":2.5,\"abono\":false,\"apuestas\":[{\"numeros\":[" + 
                            string.Join(",", numerosAleatorios1.ToArray()) + "],\"estrellas\":[" + string.Join(",", estrellasAleatorias1.ToArray()) + "]}]}]";

                        ClickJugadaRapida(url, 2.5, item.juego_id);
                    };
                    break;
                case (int)JuegoUtils.Juegos.Quintuple:
                    view.FindViewById<ImageView>(Resource.Id.imgIconJuego).SetImageResource(Resource.Mipmap.ic_quintuple_plus_color_round);

                    view.FindViewById<TextView>(Resource.Id.btnObtenerDecimos).Click += (s, e) => {
                        // Builds a single sorted board priced at 1, with joker fixed at 0 in the
                        // JSON.
                        var numerosAleatorios1 = TableroUtils.BonolotoPrimitivaAleatorio();

                        numerosAleatorios1.Sort();

                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":4,\"sorteos\":[\"" + item.fecha + "\"],\"precio\":1,\"abono\":false,\"joker\":" + 0  + ",\"apuestas\":[{\"numeros\":[" +
                            string.Join(",", numerosAleatorios1.ToArray()) + "]}]}]";

                        ClickJugadaRapida(url, 1, item.juego_id);
                    };

                    view.FindViewById<ImageView>(Resource.Id.btnJugar).Click += (s, e) => {
                        var numerosAleatorios1 = TableroUtils.BonolotoPrimitivaAleatorio();

                        numerosAleatorios1.Sort();

                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":4,\"sorteos\":[\"" + item.fecha + "\"],\"precio\":1,\"abono\":false,\"joker\":" + 0 + ",\"apuestas\":[{\"numeros\":[" +
                            string.Join(",", numerosAleatorios1.ToArray()) + "]}]}]";

                        ClickJugadaRapida(url, 1, item.juego_id);
                    };
                    break;
                case (int)JuegoUtils.Juegos.Gordo:
                    view.FindViewById<TextView>(Resource.Id.btnObtenerDecimos).Click += (s, e) => {
                        // ElGordoAleatorio must return at least six values: the first five,
                        // sorted, are the board, and the sixth goes out unsorted as clave. For
                        // example [31,4,22,9,50,7] gives numeros [4,9,22,31,50] and clave 7; a
                        // shorter list makes the indexer throw ArgumentOutOfRangeException.
                        var numerosAleatorios1 = TableroUtils.ElGordoAleatorio();

                        List<int> numerosUnidos = new List<int>();
                        numerosUnidos.Add(numerosAleatorios1[0]);
                        numerosUnidos.Add(numerosAleatorios1[1]);
                        numerosUnidos.Add(numerosAleatorios1[2]);
                        numerosUnidos.Add(numerosAleatorios1[3]);
                        numerosUnidos.Add(numerosAleatorios1[4]);

                        numerosUnidos.Sort();

                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":5,\"sorteos\":[\"" + item.fecha + "\"],\"precio\":1.5" + 
                            ",\"abono\":false,\"clave\":" + numerosAleatorios1[5] + ",\"apuestas\":[{\"numeros\":[" + string.Join(",", numerosUnidos.ToArray()) + "]}]}]";

                        ClickJugadaRapida(url, 1.5, item.juego_id);
                    };

                    view.FindViewById<ImageView>(Resource.Id.btnJugar).Click += (s, e) => {
                        // Mirrors the btnObtenerDecimos handler, with the same split of six values
                        // into board and clave.
                        var numerosAleatorios1 = TableroUtils.ElGordoAleatorio();

                        List<int> numerosUnidos = new List<int>();
                        numerosUnidos.Add(numerosAleatorios1[0]);
                        numerosUnidos.Add(numerosAleatorios1[1]);
                        numerosUnidos.Add(numerosAleatorios1[2]);
                        numerosUnidos.Add(numerosAleatorios1[3]);
                        numerosUnidos.Add(numerosAleatorios1[4]);

                        numerosUnidos.Sort();

                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":5,\"sorteos\":[\"" + item.fecha + "\"],\"precio\":1.5" + 
                            ",\"abono\":false,\"clave\":" + numerosAleatorios1[5] + ",\"apuestas\":[{\"numeros\":[" + string.Join(",", numerosUnidos.ToArray()) + "]}]}]";

                        ClickJugadaRapida(url, 1.5, item.juego_id);
                    };

                    view.FindViewById<ImageView>(Resource.Id.imgIconJuego).SetImageResource(Resource.Mipmap.ic_gordo_color_round);
                    break;
                case (int)JuegoUtils.Juegos.Nacional:
                    // Ticket-based draws have no random board; both buttons fetch the available
                    // tickets and pick one in ObtenerDecimos.
                    view.FindViewById<TextView>(Resource.Id.btnObtenerDecimos).Click += (s, e) => {
                        ObtenerDecimos(item);
                    };

                    view.FindViewById<ImageView>(Resource.Id.btnJugar).Click += (s, e) => {
                        ObtenerDecimos(item);
                    };
                    view.FindViewById<ImageView>(Resource.Id.imgIconJuego).SetImageResource(Resource.Mipmap.ic_cruzroja_color_round);
                    break;
                case (int)JuegoUtils.Juegos.Navidad:
                    view.FindViewById<TextView>(Resource.Id.btnObtenerDecimos).Click += (s, e) => {
                        ObtenerDecimos(item);
                    };

                    view.FindViewById<ImageView>(Resource.Id.btnJugar).Click += (s, e) => {
                        ObtenerDecimos(item);
                    };
                    view.FindViewById<ImageView>(Resource.Id.imgIconJuego).SetImageResource(Resource.Mipmap.ic_cruzroja_color_round);

                    break;
                case (int)JuegoUtils.Juegos.Ninyo:
                    view.FindViewById<TextView>(Resource.Id.btnObtenerDecimos).Click += (s, e) => {
                        ObtenerDecimos(item);
                    };

                    view.FindViewById<ImageView>(Resource.Id.btnJugar).Click += (s, e) => {
                        ObtenerDecimos(item);
                    };
                    view.FindViewById<ImageView>(Resource.Id.imgIconJuego).SetImageResource(Resource.Mipmap.ic_cruzroja_color_round);
                    break;
                case (int)JuegoUtils.Juegos.Quiniela:
                    view.FindViewById<ImageView>(Resource.Id.btnJugar).Click += (s, e) => {
                        // The 1/X/2 picks carry their own JSON quotes, so they join straight into
                        // the numeros arrays. The pleno_15 values are bare because the URL text
                        // below wraps each one in quotes.
                        var resultadosLocales = new List<string>();
                        resultadosLocales.Add("\"1\"");
                        resultadosLocales.Add("\"X\"");
                        resultadosLocales.Add("\"2\"");

                        var resultadosVisitante = new List<string>();
                        resultadosVisitante.Add("0");
                        resultadosVisitante.Add("1");
                        resultadosVisitante.Add("2");
                        resultadosVisitante.Add("M");

                        var apuestas = new List<List<string>>();
                        var apuestas1 = new List<string>();
                        var apuestas2 = new List<string>();

                        // _rnd.Next(1, 4) returns 1 to 3, so subtracting 1 gives an index from 0
                        // to 2. The 14 passes fill each of the two bets with 14 picks.
                        for (int i = 0; i < 14; i++) {
                            apuestas1.Add(resultadosLocales[_rnd.Next(1, 4) - 1]);
                            apuestas2.Add(resultadosLocales[_rnd.Next(1, 4) - 1]);
                        }

                        apuestas.Add(apuestas1);
                        apuestas.Add(apuestas2);

                        var apuestasAPI = new List<string>();
                        // Each bet becomes {"numeros":["1","X",...]}, and the two are comma-joined
                        // into the apuestas array.
                        foreach (var apuesta in apuestas) {
                            apuestasAPI.Add("{\"numeros\":[" + string.Join(",", apuesta.ToArray()) + "]}");
                        }
                        string jsonApuestas = string.Join(",", apuestasAPI.ToArray());

                        // pleno_15 gets two independent picks, since Next(1, 5) - 1 gives an index
                        // from 0 to 3, for example ["2","M"]. A price of 1.5 covers both bets, in
                        // the JSON and in the balance check.
                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":11,\"sorteos\":[\"" + item.fecha +
                            "\"],\"precio\":1.5,\"abono\":false,\"pleno_15\":[\"" + resultadosVisitante[_rnd.Next(1, 5) - 1] + "\",\"" + resultadosVisitante[_rnd.Next(1, 5) - 1] + "\"]," +
                            "\"apuestas\":[" + jsonApuestas + "]}]";

                        ClickJugadaRapida(url, 1.5, item.juego_id);
                    };

                    // Builds the same Quiniela bet as btnJugar, drawn afresh.
                    view.FindViewById<TextView>(Resource.Id.btnObtenerDecimos).Click += (s, e) => {
                        var resultadosLocales = new List<string>();
                        resultadosLocales.Add("\"1\"");
                        resultadosLocales.Add("\"X\"");
                        resultadosLocales.Add("\"2\"");

                        var resultadosVisitante = new List<string>();
                        resultadosVisitante.Add("0");
                        resultadosVisitante.Add("1");
                        resultadosVisitante.Add("2");
                        resultadosVisitante.Add("M");

                        var apuestas = new List<List<string>>();
                        var apuestas1 = new List<string>();
                        var apuestas2 = new List<string>();

                        for (int i = 0; i < 14; i++) {
                            apuestas1.Add(resultadosLocales[_rnd.Next(1, 4) - 1]);
                            apuestas2.Add(resultadosLocales[_rnd.Next(1, 4) - 1]);
                        }

                        apuestas.Add(apuestas1);
                        apuestas.Add(apuestas2);

                        var apuestasAPI = new List<string>();
                        foreach (var apuesta in apuestas) {
                            apuestasAPI.Add("{\"numeros\":[" + string.Join(",", apuesta.ToArray()) + "]}");
                        }
                        string jsonApuestas = string.Join(",", apuestasAPI.ToArray());

                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":11,\"sorteos\":[\"" + item.fecha +
                            "\"],\"precio\":1.5,\"abono\":false,\"pleno_15\":[\"" + resultadosVisitante[_rnd.Next(1, 5) - 1] + "\",\"" + resultadosVisitante[_rnd.Next(1, 5) - 1] + "\"]," +
                            "\"apuestas\":[" + jsonApuestas + "]}]";

                        ClickJugadaRapida(url, 1.5, item.juego_id);
                    };
                    view.FindViewById<ImageView>(Resource.Id.imgIconJuego).SetImageResource(Resource.Mipmap.ic_eurojackpot_color);
                    break;
            }

            if (!item.TieneBote) {
                view.FindViewById<TextView>(Resource.Id.txtAcumulado).SetTextColor(Color.ParseColor("#b7b7b7"));
                view.FindViewById<TextView>(Resource.Id.txtAcumulado).SetTextSize(ComplexUnitType.Sp, 13);
            }

            return view;

        }

        /// <summary>
        /// Shows a progress dialog that cannot be cancelled while the service returns the tickets
        /// for item.fecha. It then keeps those with cantidad above zero and picks one at random:
        /// with 3 tickets left, Next(0, Count) gives index 0, 1 or 2. As an async void method it
        /// cannot be awaited, so the click handlers just start it.
        /// </summary>
        public async void ObtenerDecimos(Juegos item) {
            ProgressDialog pr = new ProgressDialog(context);
            pr.SetMessage("Obteniendo décimo...");
            pr.SetCancelable(false);
            pr.Show();

            var listResultados = await _juegoService.ObtenerLoteriaNacional(item.fecha);

            // The dialog is closed before the result is checked, so it closes whether or not any
            // tickets remain.
            pr.Dismiss();

            var listResultadosDisponibles = listResultados.Where(x => x.cantidad > 0).ToList();
            if (listResultadosDisponibles.Count > 0) {
                var random = _rnd.Next(0, listResultadosDisponibles.Count);
                // The ticket number goes into numeros as a quoted string. precio is written with
                // InvariantCulture, so a price such as 20.5 never becomes 20,5 inside the JSON on
                // a comma-decimal locale. The same item.precio feeds the balance check.
                var url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":" + item.juego_id + " ,\"sorteos\":[\"" + item.fecha + "\"],\"precio\":" + item.precio.ToString(CultureInfo.InvariantCulture) +
                    ",\"abono\":false,\"apuestas\":[{\"numeros\":[\"" + listResultadosDisponibles[random].numero + "\"]}]}]&envio_id=" + 1;

                ClickJugadaRapida(url, item.precio, item.juego_id);
            } else {
                Toast.MakeText(context, "No quedan décimos disponibles para el sorteo seleccionado.", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Every quick bet ends here. Lite builds get only the download prompt. Otherwise a low
        /// balance opens a choice dialog, a missing birth date opens the birth date flow, and
        /// checkout starts only when both checks pass. url carries the whole bet, while
        /// cantidad_actual is the cost used only for the balance test.
        /// </summary>
        public void ClickJugadaRapida(string url, double cantidad_actual, int juegoID) {
            if (VersionApp.Equals(TipoVersion.Lite)) {
                LiteVersion.MostrarDescargaLite(context);
                return;
            }

            // The comparison uses saldo_total from the shared client, so the amount passed must be
            // the full bet cost.
            if (RalsaRex.Constants.cliente.saldoAvanzado.saldo_total < cantidad_actual) {
                var alert = new Android.App.AlertDialog.Builder(context);
                alert.SetTitle("Saldo insuficiente");
                alert.SetMessage("No tienes saldo suficiente para realizar la jugada. ¿Qué quieres hacer?");
                // Opens the top-up screen with a plain StartActivity, so no result comes back to
                // this adapter and the bet is not retried from here.
                alert.SetPositiveButton("Ingresar saldo", (senderAlert, args) => {
                    var intent = new Intent(context, typeof(SelviRel.Activities.Ingresar));
                    context.StartActivity(intent);
                });

                alert.SetNegativeButton("Nada", (senderAlert, args) => {
                    return;
                });

                Dialog dialog = alert.Create();
                dialog.Show();
            } else {
                // A null or empty birth date diverts to ClienteUtilsAndroid.SetBornDate and stops
                // there. The bet URL is dropped, and checkout opens only on a later tap once
                // fecha_nacimiento is filled.
                if (String.IsNullOrEmpty(RalsaRex.Constants.cliente.fecha_nacimiento)) {
                    ClienteUtilsAndroid.SetBornDate(context);
                } else {
                    // Checkout receives the preview URL, tipo "rapida", the game id as text and
                    // the screen title as extras. Its outcome returns to the host activity's
                    // OnActivityResult under request code 100, the same code used by the card
                    // click.
                    var intent = new Intent(context, typeof(SelviRel.Activities.TPV_Virtual));

                    intent.PutExtra("url", url);
                    intent.PutExtra("tipo", "rapida");
                    intent.PutExtra("juegoID", juegoID.ToString() ?? "");
                    intent.PutExtra("titulo", "Resumen compra");

                    context.StartActivityForResult(intent, 100);
                }

			}

        }
    }
}
