/*
 * Shows the checked result of one lottery play in an Android support fragment: which numbers of
 * each bet were hit, the auxiliary numbers, a list of prize lines, a grand total and a bottom bar
 * of actions. OnCreateView reads the play (Boletos) and the draw results (Resultados) as JSON from
 * the fragment arguments. It then runs the builders in a fixed order: number format, play, bets
 * layout, prize lines, bottom bar. The builders share the play in jugada, the results in result,
 * the inflated root in fragmentView and the number format in nfi, and they build most rows in
 * code. Hit marks are circle images laid over each number, colored by an index into fixed drawable
 * lists. Bottom bar clicks go through four EventHandler properties to methods that share the play
 * as text or, after a confirmation dialog, call the user service to subscribe, unsubscribe or
 * leave a shared play.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content.Res;
using Android.Views;
using Android.Widget;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using Newtonsoft.Json;
using Color = Android.Graphics.Color;
using Fragment = Android.Support.V4.App.Fragment;
using Object = Java.Lang.Object;
using Orientation = Android.Widget.Orientation;

namespace SelviRel.Activities.Detail.Fragments
{
    /// <summary>
    /// A new instance holds no play until OnCreateView runs. That method has to run before any
    /// click handler can fire, because every handler reads the jugada and fragmentView values set
    /// there.
    /// </summary>
    public class PrizeCheckerFrg : Fragment
    {
        /// <summary>
        /// Static, so every instance of the fragment shares it. OnCreateView stores a new
        /// UsuarioService here each time a view is created, and the confirm buttons of the three
        /// dialogs call it for subscribe, unsubscribe and leave requests.
        /// </summary>
        static IUsuarioService _UserService { get; set; }

        /// <summary>
        /// Root of the inflated layout. Every builder looks up its target views under it, so it
        /// must be set before any of them runs.
        /// </summary>
        public View fragmentView;
        private string sorteoId;
        /// <summary>
        /// Raw JSON of the play, taken from the arguments; SetJugadaComprobado turns it into
        /// jugada.
        /// </summary>
        private string jugadaJSON;
        private string invitacionJSON;
        /// <summary>
        /// Game id from the arguments, or -1 when the key is missing. It chooses the game icon and
        /// name and the reintegro, Joker and Pleno al 15 rows. The bet layout shape, the stars and
        /// the Mi día section are chosen by jugada.JuegoId instead.
        /// </summary>
        private int juegoId;
        /// <summary>
        /// The play being shown: its bets, its auxiliary values and the checker data (Comprobador)
        /// that says which numbers hit and what was won. OnCreate gives it an empty Boletos, and
        /// OnCreateView replaces that with the deserialized play.
        /// </summary>
        private Boletos jugada;
        /// <summary>
        /// Draw results. Its premios list is read by position to turn a checker category into a
        /// prize name, a hit count and an amount. The Categoria of its first entry decides whether
        /// category numbers are shifted by one.
        /// </summary>
        private RalsaRex.Models.Resultados result;
        /// <summary>
        /// Containers from the inflated layout: bet rows are added to checker_layout_bets and prize
        /// lines to checker_layout_prizes.
        /// </summary>
        private LinearLayout checker_layout_bets, checker_layout_prizes;
        private TextView checker_prize_txt_game, checker_prize_txt_num_bets;
        private ImageView checker_prize_img_game;
        /// <summary>
        /// Shared number format used both to parse amounts and to print them with '.' as group
        /// separator and ',' for decimals. It must be set before GenerateBetsLayout, which prints
        /// the grand total.
        /// </summary>
        private NumberFormatInfo nfi;
        /// <summary>
        /// Static, and created again in every OnCreate. It supplies a random color index for hit
        /// numbers whose bet has no category.
        /// </summary>
        public static Random random;

        /// <summary>
        /// Four handlers raised by bottom bar clicks, each called with this fragment and the play.
        /// OnCreateView resets each to null and then subscribes a single private method.
        /// </summary>
        public EventHandler<RalsaRex.Models.Boletos> CompartirHandler { get; set; }
        public EventHandler<RalsaRex.Models.Boletos> AbonarseHandler { get; set; }
        public EventHandler<RalsaRex.Models.Boletos> CompartirAbandonarHandler { get; set; }
        public EventHandler<RalsaRex.Models.Boletos> AbonarseAbandonarHandler { get; set; }

        /// <summary>
        /// Takes no arguments. Callers set Arguments before the fragment is shown, because
        /// OnCreateView reads the keys sorteoID, jugada, invitacionID, juegoID and result from
        /// them.
        /// </summary>
        public static PrizeCheckerFrg newInstance()
        {
            PrizeCheckerFrg fragment = new PrizeCheckerFrg();

            return fragment;
        }

        public PrizeCheckerFrg()
        {
            
        }

        /// <summary>
        /// Runs before OnCreateView. It gives jugada an empty play and creates a fresh Random that
        /// all instances share.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            jugada = new Boletos();
            random = new Random();
        }

        /// <summary>
        /// Inflates the layout, reads the arguments, wires the four handlers and builds every
        /// section. The order matters: nfi has to exist before GenerateBetsLayout prints the grand
        /// total, and every builder after SetJugadaComprobado reads the play it deserializes.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            fragmentView = inflater.Inflate(Resource.Layout.fragment_check_bet_item, container, false);

            // Each view creation replaces the static service, so all instances use the one created
            // last.
            _UserService = new UsuarioService();

            Bundle myBundle = Arguments;

            // Without arguments the string fields stay null. When the bundle exists but a string
            // key is missing, that field gets the text "Error", and a missing juegoID becomes -1.
            if (myBundle != null)
            {
                sorteoId = myBundle.GetString("sorteoID") ?? "Error";
                jugadaJSON = myBundle.GetString("jugada") ?? "Error";
                invitacionJSON = myBundle.GetString("invitacionID") ?? "Error";
                juegoId = myBundle.GetInt("juegoID", -1);
                // The result JSON is kept in result. GenerateBetsLayout checks it for null before
                // drawing any bet.
                result = JsonConvert.DeserializeObject<Resultados>(myBundle.GetString("result"));
            }

            // Clearing first drops subscribers left from an earlier view of this same instance.
            // Without it, a click would call the same method once more for each time the view had
            // been created.
            CompartirHandler = null;
            CompartirAbandonarHandler = null;
            AbonarseHandler = null;
            AbonarseAbandonarHandler = null;

            CompartirHandler += CompartirEvento;
            AbonarseHandler += AbonarseEvento;
            AbonarseAbandonarHandler += AbonarseAbandonarEvento;
            CompartirAbandonarHandler += CompartirAbandonarEvento;

            InitializeCurrencyFormatter();
            SetJugadaComprobado(sorteoId);
            GenerateBetsLayout();
            GeneratePrizeCategories();
            BottomBarInitialization();

            return fragmentView;
        }

        private void InitializeCurrencyFormatter()
        {
            // The es-ES culture is built with user overrides off, so device settings do not alter
            // it. Its separators are then set explicitly and the currency symbol is emptied,
            // because callers append '€' themselves. With this format, parsing '12,50' gives 12.5,
            // and 1234.5 formatted as C2 gives the digits '1.234,50'.
            CultureInfo ci = new CultureInfo("es-ES", false);
            nfi = ci.NumberFormat;

            nfi.CurrencyDecimalSeparator = ",";
            nfi.CurrencyGroupSeparator = ".";
            nfi.CurrencySymbol = "";
        }

        /// <summary>
        /// Busca la jugada que coincide con el id solicitado y la establece como objeto Apuesta_Calculo
        /// </summary>
        /// <param name="ticketId">Código de la jugada a establecer como comprobada</param>
        private void SetJugadaComprobado(string ticketId)
        {
            // Overwrites the empty play created in OnCreate; every later builder reads this
            // object.
            jugada = JsonConvert.DeserializeObject<Boletos>(jugadaJSON);
        }

        /// <summary>
        /// Genera el layout de todas las jugadas realizadas con el número de boletos y si se encuentra acertado el número o no
        /// </summary>
        private void GenerateBetsLayout()
        {
            // Fills the header (won or not, total, game icon and name, bet count) and adds one row
            // per bet with its numbers. It then adds rows for reintegro or clave, Joker and Pleno
            // al 15, and the Mi día section, each only for the games checked below.
            checker_layout_bets = (LinearLayout)fragmentView.FindViewById(Resource.Id.checker_layout_bets);

            // Game 11 lays bets side by side. The container turns horizontal with a 46 dp left
            // margin, and each bet below becomes a vertical column 46 dp wide. Other games stack
            // bets as full-width horizontal rows.
            if (jugada.JuegoId == 11)
            {
                checker_layout_bets.Orientation = Orientation.Horizontal;
                checker_layout_bets.SetGravity(GravityFlags.Left);

                LinearLayout.LayoutParams paramsSorteos = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                paramsSorteos.SetMargins(GetSizeInDp(46), 0, 0, 0);
                checker_layout_bets.LayoutParameters = paramsSorteos;
            }

            // Nothing is drawn unless the play has bets, checker data and results; otherwise a
            // toast says that no advanced checker exists. The per-bet loop also reads
            // jugada.Comprobador.Apuestas[i], so the checker must hold at least as many bet
            // entries as the play has bets.
            if (jugada != null && result != null && jugada.Apuestas != null && jugada.Apuestas.Count > 0 && jugada.Comprobador != null)
            {
                // A play without a prize gets the 'checked' image, a consolation text and a hidden
                // grand total. Its image is also the only view that gets PrizeCheckerFrg_Click.
                if (!jugada.Comprobador.JugadaPremiada)
                {
                    fragmentView.FindViewById<ImageView>(Resource.Id.checker_prize_checked).SetImageResource(Resource.Drawable.comprobado);
                    fragmentView.FindViewById<ImageView>(Resource.Id.checker_prize_checked).Click += PrizeCheckerFrg_Click;
                    fragmentView.FindViewById<TextView>(Resource.Id.checker_prize_checked_text).Text = "¡MÁS SUERTE LA PRÓXIMA!";
                    fragmentView.FindViewById<TextView>(Resource.Id.checker_prize_text).Text = "Tu jugada no tiene premio";
                    fragmentView.FindViewById<TextView>(Resource.Id.checker_prize_grand_total).Visibility = ViewStates.Gone;
                }
                else
                {
                    // Long totals get a smaller text size. Totals of 1.000 or more reach nine
                    // characters, and TextSize is then set to the pixel value of 8 dp.
                    string tPrice = GetTotalPrize();
                    if (tPrice.Length >= 9)
                    {
                        fragmentView.FindViewById<TextView>(Resource.Id.checker_prize_grand_total).TextSize = GetSizeInDp(8);
                    }
                    fragmentView.FindViewById<TextView>(Resource.Id.checker_prize_grand_total).Text = tPrice;
                }

                checker_prize_img_game = (ImageView)fragmentView.FindViewById(Resource.Id.checker_prize_img_game);
                // The icon and name come from the juegoId argument. An id that GetDrawableGame
                // does not list yields -1 as the resource.
                checker_prize_img_game.SetImageResource(GetDrawableGame(juegoId));

                checker_prize_txt_game = (TextView)fragmentView.FindViewById(Resource.Id.checker_prize_txt_game);
                checker_prize_txt_game.Text = JuegoUtils.ObtenerNombreSorteo(juegoId, true);

                checker_prize_txt_num_bets = (TextView)fragmentView.FindViewById(Resource.Id.checker_prize_txt_num_bets);
                checker_prize_txt_num_bets.Text = (jugada.Apuestas != null ? jugada.Apuestas.Count : 0).ToString() + " APUESTA(S)";

                // Each bet becomes one row: a bold index such as '1.', then one cell per played
                // number with circle images over it, and for game 3 a group of stars.
                for (int i = 0; i < jugada.Apuestas.Count; i++)
                {
                    LinearLayout ll = new LinearLayout(Activity);
                    LinearLayout.LayoutParams paramsSorteos = new LinearLayout.LayoutParams((jugada.JuegoId == 11) ? GetSizeInDp(46) : ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    paramsSorteos.SetMargins(0, 0, 0, GetSizeInDp(4));
                    ll.LayoutParameters = paramsSorteos;
                    ll.Orientation = (jugada.JuegoId == 11) ? Orientation.Vertical : Orientation.Horizontal;
                    ll.SetGravity(GravityFlags.Center);

                    TextView tvNumber = new TextView(Activity);
                    tvNumber.Text = (i + 1).ToString() + ".";
                    LinearLayout.LayoutParams parms1 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    parms1.SetMargins(0, 0, GetSizeInDp(10), 0);
                    tvNumber.LayoutParameters = parms1;
                    tvNumber.SetTypeface(null, TypefaceStyle.Bold);
                    tvNumber.SetTextSize(Android.Util.ComplexUnitType.Sp,15);
                    tvNumber.Gravity = GravityFlags.Center;
                    tvNumber.SetTextColor(Color.Black);
                    ll.AddView(tvNumber);

                    List<string> numerosParsed = jugada.Apuestas[i].numeros;

                    // Drawn once per bet, so every hit number of a bet without a category shares
                    // one index from 0 to 12 into GetDrawableNumCircle.
                    int orange = random.Next(13);

                    // Each cell is a RelativeLayout, so the number text and the circle images
                    // added after it are stacked on the same spot.
                    for (int j = 0; j < numerosParsed.Count; j++)
                    {
                        RelativeLayout rl = new RelativeLayout(Activity);
                        RelativeLayout.LayoutParams parms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                        parms.SetMargins(0, 0, GetSizeInDp(10), 0);
                        rl.LayoutParameters = parms;

                        TextView tvBet = new TextView(Activity);
                        tvBet.Text = numerosParsed[j];
                        RelativeLayout.LayoutParams textParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                        textParams.AddRule(LayoutRules.CenterInParent);
                        tvBet.LayoutParameters = textParams;
                        tvBet.SetTextSize(Android.Util.ComplexUnitType.Sp, 15);
                        tvBet.Gravity = GravityFlags.Center;
                        tvBet.SetTextColor(Color.Black);
                        rl.AddView(tvBet);

                        // Each hit entry of this bet's checker adds one image to the cell. The
                        // image is a colored circle when the entry's position equals j and its
                        // number equals the played number with leading zeros removed ('07' matches
                        // '7'); otherwise it is the plain ball. With three hit entries, a cell
                        // gets three stacked images.
                        if (jugada.Comprobador.Apuestas[i].Acertados != null && jugada.Comprobador.Apuestas[i].Acertados.Length > 0)
                        {
                            for (int a = 0; a < jugada.Comprobador.Apuestas[i].Acertados.Length; a++)
                            {
                                if (jugada.Comprobador.Apuestas[i].Acertados[a].NumeroAcertado == numerosParsed[j].TrimStart('0') && j == jugada.Comprobador.Apuestas[i].Acertados[a].Posicion)
                                {
                                    // The color index comes from the bet category when there is
                                    // one. If the first result prize has category 0, the category
                                    // is used as it is; otherwise it is reduced by 1, so category
                                    // '3' gives 3 or 2. A bet without a category uses the random
                                    // index drawn above.
                                    rl.AddView(GetCircleImg(true, (!string.IsNullOrEmpty(jugada.Comprobador.Apuestas[i].Categoria))
                                        ? (result.premios[0].Premio1.Categoria == 0)
                                        ? Convert.ToInt32((jugada.Comprobador.Apuestas[i].Categoria)) 
                                        : Convert.ToInt32((jugada.Comprobador.Apuestas[i].Categoria)) - 1 : orange));
                                }
                                else
                                {
                                    rl.AddView(GetCircleImg(false, -1));
                                }
                            }
                        }
                        else
                        {
                            rl.AddView(GetCircleImg(false, -1));
                        }

                        ll.AddView(rl);
                    }

                    // Only game 3 bets that have at least one star get a star group. Checker stars
                    // are passed when the checker has them; otherwise null is passed and every
                    // star is drawn plain.
                    if (jugada.JuegoId == 3 && jugada.Apuestas != null && jugada.Apuestas.Count > 0)
                    {
                        if (jugada.Apuestas[i].valores_auxiliares.estrellas != null && jugada.Apuestas[i].valores_auxiliares.estrellas.Count > 0)
                        {
                            ll.AddView(GetEuromillonStarsView(jugada.Apuestas[i].valores_auxiliares.estrellas, (jugada.Comprobador.Apuestas[i].ValoresAuxiliares != null && jugada.Comprobador.Apuestas[i].ValoresAuxiliares.Estrellas != null) ? jugada.Comprobador.Apuestas[i].ValoresAuxiliares.Estrellas : null));
                        }
                    }

                    checker_layout_bets.AddView(ll);
                }

                // Comprobamos si la apuesta tiene reintegro, lo pintamos
                if (juegoId == 1 || juegoId == 4 || juegoId == 5)
                {
                    // The row appears when either the reintegro or the clave text is non-blank.
                    // Game 5 shows 'Nº CLAVE' with the clave, and games 1 and 4 show 'REINTEGRO'
                    // with the reintegro.
                    if ((!string.IsNullOrEmpty(jugada.valores_jugada.Reintegro) && !string.IsNullOrWhiteSpace(jugada.valores_jugada.Reintegro))
                        || (!string.IsNullOrEmpty(jugada.valores_jugada.Clave) && !string.IsNullOrWhiteSpace(jugada.valores_jugada.Clave)))
                    {
                        LinearLayout ll = new LinearLayout(Activity);
                        LinearLayout.LayoutParams paramsSorteos = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                        ll.Orientation = Orientation.Horizontal;
                        ll.LayoutParameters = paramsSorteos;
                        ll.SetGravity(GravityFlags.Center);

                        TextView tvReintegroTitle = new TextView(Activity);
                        tvReintegroTitle.Text = juegoId == 5 ? "Nº CLAVE: " : "REINTEGRO: ";
                        LinearLayout.LayoutParams parms1 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                        tvReintegroTitle.LayoutParameters = parms1;
                        tvReintegroTitle.SetTextSize(Android.Util.ComplexUnitType.Sp,15);
                        tvReintegroTitle.Gravity = GravityFlags.Center;
                        tvReintegroTitle.SetTextColor(Color.Black);
                        ll.AddView(tvReintegroTitle);

                        RelativeLayout rl = new RelativeLayout(Activity);
                        RelativeLayout.LayoutParams parms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                        parms.SetMargins(0, 0, 0, 0);
                        rl.LayoutParameters = parms;

                        TextView tvReintegro = new TextView(Activity);
                        tvReintegro.Text = juegoId == 5 ? jugada.valores_jugada.Clave : jugada.valores_jugada.Reintegro;
                        RelativeLayout.LayoutParams textParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                        textParams.AddRule(LayoutRules.CenterInParent);
                        tvReintegro.LayoutParameters = textParams;
                        tvReintegro.SetTextSize(Android.Util.ComplexUnitType.Sp, 15);
                        tvReintegro.Gravity = GravityFlags.Center;
                        tvReintegro.SetTextColor(Color.Black);
                        rl.AddView(tvReintegro);

                        // Every auxiliary prize of type 'reintegro' lays a circle with color index
                        // 14 over the number; prizes of other types add nothing here.
                        if (jugada.Comprobador.PremiosAuxiliares != null && jugada.Comprobador.PremiosAuxiliares.Count() > 0)
                        {
                            foreach (PremioAuxiliar pa in jugada.Comprobador.PremiosAuxiliares)
                            {
                                if (pa.Tipo == "reintegro")
                                {
                                    rl.AddView(GetCircleImg(true, 14));
                                }
                            }
                        }

                        ll.AddView(rl);
                        checker_layout_bets.AddView(ll);
                    }
                }

                // Comprobamos si la apuesta tiene Joker, lo pintamos
                if (juegoId == 4 && !string.IsNullOrEmpty(jugada.valores_jugada.Joker) && !string.IsNullOrWhiteSpace(jugada.valores_jugada.Joker))
                {
                    // For game 4, the Joker row goes into checker_layout_aux_prize, which is made
                    // visible here. DrawJokerNumbers decides whether its digits are circled.
                    LinearLayout ll = new LinearLayout(Activity);
                    LinearLayout.LayoutParams paramsSorteos = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    ll.Orientation = Orientation.Horizontal;
                    ll.LayoutParameters = paramsSorteos;
                    ll.SetGravity(GravityFlags.Center);

                    TextView tvJokerTitle = new TextView(Activity);
                    tvJokerTitle.Text = "JOKER: ";
                    LinearLayout.LayoutParams parms1 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    tvJokerTitle.LayoutParameters = parms1;
                    tvJokerTitle.SetTextSize(Android.Util.ComplexUnitType.Sp, 15);
                    tvJokerTitle.Gravity = GravityFlags.Center;
                    tvJokerTitle.SetTextColor(Color.Black);
                    ll.AddView(tvJokerTitle);

                    ll.AddView(DrawJokerNumbers());

                    LinearLayout checker_layout_aux_prize = (LinearLayout)fragmentView.FindViewById(Resource.Id.checker_layout_aux_prize);
                    checker_layout_aux_prize.Visibility = ViewStates.Visible;
                    checker_layout_aux_prize.AddView(ll);
                }

                //Comprobamos si tiene Pleno al 15, lo pintamos 
                if (juegoId == 11 && jugada.valores_jugada != null && jugada.valores_jugada.Pleno_15 != null)
                {
                    // For game 11 with a Pleno al 15 pick, this row shows the two picks, the first
                    // element of uno and of dos, separated by '-'.
                    LinearLayout checker_layout_aux_prize = (LinearLayout)fragmentView.FindViewById(Resource.Id.checker_layout_aux_prize);
                    checker_layout_aux_prize.Visibility = ViewStates.Visible;

                    LinearLayout ll = new LinearLayout(Activity);
                    LinearLayout.LayoutParams paramsSorteos = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    ll.Orientation = Orientation.Horizontal;
                    ll.LayoutParameters = paramsSorteos;
                    ll.SetGravity(GravityFlags.Center);

                    TextView tvPlenoTitle = new TextView(Activity);
                    tvPlenoTitle.Text = "Pleno al 15: ";
                    LinearLayout.LayoutParams parms1 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    tvPlenoTitle.LayoutParameters = parms1;
                    tvPlenoTitle.SetTextSize(Android.Util.ComplexUnitType.Sp, 15);
                    tvPlenoTitle.Gravity = GravityFlags.Center;
                    tvPlenoTitle.SetTextColor(Color.Black);
                    ll.AddView(tvPlenoTitle);

                    // When the checker has Pleno_Al_15 results, entries 0 and 1 are compared with
                    // the two picks, so a non-empty list must hold both entries. A matching pick
                    // is circled with color index 0. Without results, both picks are drawn plain.
                    if (jugada.Comprobador.ValoresAuxiliares != null && jugada.Comprobador.ValoresAuxiliares != null && jugada.Comprobador.ValoresAuxiliares.Pleno_Al_15 != null && jugada.Comprobador.ValoresAuxiliares.Pleno_Al_15.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(jugada.Comprobador.ValoresAuxiliares.Pleno_Al_15[0].Acertado) && (jugada.Comprobador.ValoresAuxiliares.Pleno_Al_15[0].Acertado == jugada.valores_jugada.Pleno_15.uno[0]))
                        {
                            //El uno está acertado
                            ll.AddView(GetTextCircled(true, 0, jugada.valores_jugada.Pleno_15.uno[0], GetSizeInDp(2)));
                        }
                        else
                        {
                            ll.AddView(GetTextCircled(false, -1, jugada.valores_jugada.Pleno_15.uno[0], GetSizeInDp(2)));
                        }

                        ll.AddView(GetTextCircled(false, -1, "-", GetSizeInDp(2)));
                        
                        if (!string.IsNullOrEmpty(jugada.Comprobador.ValoresAuxiliares.Pleno_Al_15[1].Acertado) && (jugada.Comprobador.ValoresAuxiliares.Pleno_Al_15[1].Acertado == jugada.valores_jugada.Pleno_15.dos[0]))
                        {
                            //El dos está acertado
                            ll.AddView(GetTextCircled(true, 0, jugada.valores_jugada.Pleno_15.dos[0], GetSizeInDp(2)));
                        }
                        else
                        {
                            ll.AddView(GetTextCircled(false, -1, jugada.valores_jugada.Pleno_15.dos[0], GetSizeInDp(2)));
                        }
                    }
                    else
                    {
                        ll.AddView(GetTextCircled(false, -1, jugada.valores_jugada.Pleno_15.uno[0], GetSizeInDp(2)));
                        ll.AddView(GetTextCircled(false, -1, "-", GetSizeInDp(4)));
                        ll.AddView(GetTextCircled(false, -1, jugada.valores_jugada.Pleno_15.dos[0], GetSizeInDp(2)));
                    }
                    
                    checker_layout_aux_prize.AddView(ll);
                }

                // Comprobamos si la apuesta es de Mi día, lo pintamos
                if (jugada.JuegoId == 3)
                {
                    // For game 3 the play is looked up by id in listaElMillon. A match shows the
                    // Mi día section with that entry's date and number. The number gets a colored
                    // background when the Acertado of any related play equals it.
                    if (RalsaRex.Constants.listaElMillon != null && RalsaRex.Constants.listaElMillon.Count > 0)
                    {
                        for (int i = 0; i < RalsaRex.Constants.listaElMillon.Count; i++)
                        {
                            if (RalsaRex.Constants.listaElMillon[i].id == jugada.Id)
                            {
                                fragmentView.FindViewById<LinearLayout>(Resource.Id.checker_layout_aux_prize_mi_dia).Visibility = ViewStates.Visible;
                                fragmentView.FindViewById<TextView>(Resource.Id.checker_mi_dia_date).Text = RalsaRex.Constants.listaElMillon[i].fecha;

                                if (jugada.Comprobador.JugadasRelacionadas != null && jugada.Comprobador.JugadasRelacionadas.Count > 0)
                                {
                                    foreach (JugadasRelacionada ma in jugada.Comprobador.JugadasRelacionadas)
                                    {
                                        if (ma.Acertado == RalsaRex.Constants.listaElMillon[i].numero)
                                        {
                                            fragmentView.FindViewById<TextView>(Resource.Id.checker_mi_dia_number).SetBackgroundResource(Resource.Drawable.CuadraditoColoreado);
                                        }
                                    }
                                }

                                fragmentView.FindViewById<TextView>(Resource.Id.checker_mi_dia_number).Text = RalsaRex.Constants.listaElMillon[i].numero;
                            }
                        }
                    }
                    else if (RalsaRex.Constants.listaLluviaMillones != null && RalsaRex.Constants.listaLluviaMillones.Count > 0)
                    {
                        for (int i = 0; i < RalsaRex.Constants.listaLluviaMillones.Count; i++)
                        {
                            if (RalsaRex.Constants.listaLluviaMillones[i].id == jugada.Id)
                            {
                                fragmentView.FindViewById<LinearLayout>(Resource.Id.checker_layout_aux_prize_mi_dia).Visibility = ViewStates.Visible;
                                fragmentView.FindViewById<TextView>(Resource.Id.checker_mi_dia_date).Text = RalsaRex.Constants.listaLluviaMillones[i].fecha;
                                fragmentView.FindViewById<TextView>(Resource.Id.checker_mi_dia_number).Text = RalsaRex.Constants.listaLluviaMillones[i].numero;
                            }
                        }
                    }
                }
            }
            else
            {
                Toast.MakeText(Activity, "No hay comprobador avanzado para esta jugada", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Builds one cell with centered text and the circle image from GetCircleImg laid over it.
        /// rightMargin is in pixels, so callers pass either GetSizeInDp values or 0. Callers that
        /// pass a categoryColor of -1 also pass isVisible false, and only visible circles index the
        /// color list.
        /// </summary>
        private RelativeLayout GetTextCircled(bool isVisible, int categoryColor, string content, int rightMargin)
        {
            RelativeLayout rl = new RelativeLayout(Activity);
            var parms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            parms.SetMargins(0, 0, rightMargin, 0);
            rl.LayoutParameters = parms;

            TextView tvText = new TextView(Activity);
            tvText.Text = content;
            var flp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            flp.AddRule(LayoutRules.CenterInParent);
            tvText.LayoutParameters = flp;
            tvText.SetTextSize(Android.Util.ComplexUnitType.Sp, 15);
            tvText.Gravity = GravityFlags.Center;
            tvText.SetTextColor(Color.Black);
            rl.AddView(tvText);
            rl.AddView(GetCircleImg(isVisible, categoryColor));

            return rl;
        }

        /// <summary>
        /// Método para obtener el layout con las estrellas (y sus aciertos) para el EuroMillón
        /// </summary>
        /// <param name="estrellas">Estrellas con las que se ha jugado</param>
        /// <param name="aciertos">Estrellas acertadas</param>
        /// <returns></returns>
        private LinearLayout GetEuromillonStarsView(List<string> estrellas, List<Estrella> aciertos)
        {
            // Builds one horizontal group holding, for every non-empty star, a '★' label followed
            // by a cell with the star number. Empty entries are skipped but still advance i, so
            // positions keep matching the played list.
            LinearLayout ll = new LinearLayout(Activity);
            LinearLayout.LayoutParams paramsSorteos = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            ll.Orientation = Orientation.Horizontal;
            ll.LayoutParameters = paramsSorteos;
            ll.SetGravity(GravityFlags.Center);

            for (int i = 0; i < estrellas.Count; i++)
            {
                if (!string.IsNullOrEmpty(estrellas[i]))
                {
                    TextView tvStar = new TextView(Activity);
                    tvStar.Text = "★";
                    RelativeLayout.LayoutParams starParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    starParams.AddRule(LayoutRules.CenterInParent);
                    tvStar.LayoutParameters = starParams;
                    tvStar.SetTextSize(Android.Util.ComplexUnitType.Sp, 15);
                    tvStar.Gravity = GravityFlags.Center;
                    tvStar.SetTextColor(Color.Black);
                    ll.AddView(tvStar);

                    RelativeLayout rl = new RelativeLayout(Activity);
                    var parms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    parms.SetMargins(0, 0, GetSizeInDp(10), 0);
                    rl.LayoutParameters = parms;

                    TextView tvBet = new TextView(Activity);
                    tvBet.Text = estrellas[i];
                    RelativeLayout.LayoutParams textParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    textParams.AddRule(LayoutRules.CenterInParent);
                    textParams.SetMargins(0, 0, GetSizeInDp(4), 0);
                    tvBet.LayoutParameters = textParams;
                    tvBet.SetTextSize(Android.Util.ComplexUnitType.Sp, 15);
                    tvBet.Gravity = GravityFlags.Center;
                    tvBet.SetTextColor(Color.Black);
                    rl.AddView(tvBet);

                    // A star is circled with color index 13 when a hit has the star number with
                    // leading zeros removed and a Position equal to i. For example, stars
                    // ['03','11'] and the hit {Acertado '3', Position 0} circle only the first
                    // star. As with bet numbers, each hit entry adds one image to the cell.
                    if (aciertos != null && aciertos.Count > 0)
                    {
                        for (int j = 0; j < aciertos.Count; j++)
                        {
                            if (estrellas[i].TrimStart('0') == aciertos[j].Acertado && aciertos[j].Position == i)
                            {
                                rl.AddView(GetCircleImg(true, 13));
                            }
                            else
                            {
                                rl.AddView(GetCircleImg(false, -1));
                            }
                        }
                    }
                    else
                    {
                        rl.AddView(GetCircleImg(false, -1));
                    }

                    ll.AddView(rl);
                }
            }

            return ll;
        }

        /// <summary>
        /// Comprueba si el joker esta premiado, lo dibuja con el número acertado en caso afirmativo, o con la composición normal en caso negativo
        /// </summary>
        /// <returns>La vista del layout de premios con los números del joker premiados o no</returns>
        private LinearLayout DrawJokerNumbers()
        {
            // Uses the first auxiliary prize of type 'joker' that has hit digits and an amount
            // other than '0.00' to draw one cell per digit. When there is none,
            // GetCircleTextJoker(null) shows the Joker as plain text.
            if (jugada.Comprobador.PremiosAuxiliares != null && jugada.Comprobador.PremiosAuxiliares.Count() > 0)
            {
                foreach (PremioAuxiliar pa in jugada.Comprobador.PremiosAuxiliares)
                {
                    if (pa.Tipo == "joker" && pa.Acertados != null && pa.Acertados.Count > 0 && pa.ImportePremio != "0.00")
                    {
                        return GetCircleTextJoker(pa);
                    }
                }
            }
            return GetCircleTextJoker(null);
        }

        private LinearLayout GetCircleTextJoker(PremioAuxiliar prize)
        {
            LinearLayout ll = new LinearLayout(Activity);
            LinearLayout.LayoutParams paramsSorteos = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            ll.Orientation = Orientation.Horizontal;
            ll.LayoutParameters = paramsSorteos;
            ll.SetGravity(GravityFlags.Center);

            bool premiado = false;

            if (prize != null)
            {
                // Each Joker character j is circled with index 13 when some hit has Posicion j and
                // the same digit; otherwise it is drawn plain. premiado ends the inner scan at the
                // first match and is reset before the next digit. For Joker '1234567' and the hit
                // {Posicion 6, NumeroAcertado '7'}, only the last digit is circled.
                for (int j = 0; j < jugada.valores_jugada.Joker.Length; j++)
                {
                    for (int k = 0; k < prize.Acertados.Count && !premiado; k++)
                    {
                        if (j == prize.Acertados[k].Posicion)
                        {
                            if (jugada.valores_jugada.Joker[j].ToString() == prize.Acertados[k].NumeroAcertado)
                            {
                                ll.AddView(GetTextCircled(true, 13, jugada.valores_jugada.Joker[j].ToString(), 0));
                                premiado = true;
                            }
                        }
                    }
                    if (!premiado)
                    {
                        ll.AddView(GetTextCircled(false, -1, jugada.valores_jugada.Joker[j].ToString(), 0));
                    }
                    premiado = false;
                }
            }
            else
            {
                // With no winning Joker prize, the whole Joker string is shown as a single text
                // view.
                TextView tvNonJoker = new TextView(Activity);
                tvNonJoker.Text = jugada.valores_jugada.Joker;
                RelativeLayout.LayoutParams textParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                textParams.AddRule(LayoutRules.CenterInParent);
                tvNonJoker.LayoutParameters = textParams;
                tvNonJoker.SetTextSize(Android.Util.ComplexUnitType.Sp, 15);
                tvNonJoker.Gravity = GravityFlags.Center;
                tvNonJoker.SetTextColor(Color.Black);
                ll.AddView(tvNonJoker);
            }

            return ll;
        }

        /// <summary>
        /// Genera el listado final de premios
        /// </summary>
        private void GeneratePrizeCategories()
        {
            // Builds a vertical list of prize lines for bet categories, Joker prizes and related
            // plays. When the checker has none of these three, the prizes container is hidden
            // instead.
            checker_layout_prizes = (LinearLayout)fragmentView.FindViewById(Resource.Id.checker_layout_prizes);
            LinearLayout ll = new LinearLayout(Activity);
            LinearLayout.LayoutParams paramsSorteos = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            ll.Orientation = Orientation.Vertical;
            ll.LayoutParameters = paramsSorteos;
            ll.SetGravity(GravityFlags.Left);

            if ((jugada.Comprobador.Categorias != null && jugada.Comprobador.Categorias.Count > 0) ||
                (jugada.Comprobador.PremiosAuxiliares != null && jugada.Comprobador.PremiosAuxiliares.Count() > 0) ||
                (jugada.Comprobador.JugadasRelacionadas != null && jugada.Comprobador.JugadasRelacionadas.Count > 0))
            {
                if (jugada.Comprobador.Categorias != null && jugada.Comprobador.Categorias.Count > 0)
                {
                    foreach (Categoria c in jugada.Comprobador.Categorias)
                    {
                        // Categories 6 and 9 get a 'Reintegro' or 'Clave' line with color 14, and
                        // the play price as the amount, minus 1 when a Joker is set. For example,
                        // price 2 with a Joker shows '1,00'.
                        if (c.Numero == 6 || c.Numero == 9)
                        {
                            ll.AddView(GetCategoryLine(14, c.Numero == 6 ? "Reintegro " : "Clave ", !string.IsNullOrEmpty(jugada.valores_jugada.Joker) ? jugada.Precio - 1 : jugada.Precio));
                        }
                        else
                        {
                            for (int i = 0; i < jugada.Comprobador.Apuestas.Length; i++)
                            {
                                // Each category is listed once, at the first bet whose
                                // checker category equals it, with the category's total.
                                if (jugada.Comprobador.Apuestas[i].Categoria != null)
                                {
                                    // The match uses the category number before any shift. When
                                    // the first result prize has category 0, c.Numero is raised by
                                    // 1 on the checker's own object; then Numero-1 indexes premios
                                    // and the square color. For category 2, results starting at 1
                                    // use premios[1]; results starting at 0 raise it to 3, which
                                    // also uses premios[2]. The amount is Total times that prize's
                                    // Importe.
                                    if (jugada.Comprobador.Apuestas[i].Categoria == c.Numero.ToString())
                                    {
                                        if (result.premios[0].Premio1.Categoria == 0)
                                        {
                                            c.Numero += 1;
                                        }
                                        ll.AddView(GetCategoryLine((c.Numero - 1),
                                            c.Total + " de categoría " + result.premios[c.Numero - 1].Premio1.Categoria + " (" + result.premios[c.Numero - 1].Premio1.Aciertos + ") ",
                                            c.Total * result.premios[c.Numero - 1].Importe));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Only auxiliary prizes of type 'joker' that carry an amount get a line here, with
                // color 13. An amount text such as '12.50' becomes '12,50' and is parsed as 12.5
                // through nfi.
                if (jugada.Comprobador.PremiosAuxiliares != null && jugada.Comprobador.PremiosAuxiliares.Count() > 0)
                {
                    foreach (PremioAuxiliar pa in jugada.Comprobador.PremiosAuxiliares)
                    {
                        if (!string.IsNullOrEmpty(pa.ImportePremio))
                        {
                            if (pa.Tipo == "joker")
                            {
                                ll.AddView(GetCategoryLine(13, "Joker ", double.Parse(pa.ImportePremio.Replace(".", ","), nfi)));
                            }
                        }
                    }
                }

                if (jugada.Comprobador.JugadasRelacionadas != null)
                {
                    foreach (JugadasRelacionada c in jugada.Comprobador.JugadasRelacionadas)
                    {
                        // A related play with an amount gets an "El millón" line, as it counts
                        // toward the total in GetTotalPrize.
                        if (!string.IsNullOrEmpty(c.ImportePremio))
                            ll.AddView(GetCategoryLine(15, "El millón ", double.Parse(c.ImportePremio.Replace(".", ","), nfi)));
                    }
                }

                checker_layout_prizes.AddView(ll);
            }
            else
            {
                checker_layout_prizes.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Genera la línea de cada premio obtenido con su cantidad
        /// </summary>
        /// <param name="squareColor">Color del cuadrado</param>
        /// <param name="prizeDescription">Descripción del premio</param>
        /// <param name="prizeAmount">Cantidad obtenida</param>
        /// <returns>El layout de premio completo</returns>
        private LinearLayout GetCategoryLine(int squareColor, string prizeDescription, double prizeAmount)
        {
            // Builds a row with a 10 dp colored square from GetDrawableNumSquare(squareColor), the
            // description and the bold amount; squareColor must be between 0 and 15. The amount is
            // formatted as C2 with nfi and then '€' is appended, so 2 prints the digits '2,00'.
            LinearLayout ll = new LinearLayout(Activity);
            LinearLayout.LayoutParams paramsSorteos = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            ll.Orientation = Orientation.Horizontal;
            ll.LayoutParameters = paramsSorteos;
            ll.SetGravity(GravityFlags.Center);

            ImageView ivCategory = new ImageView(Activity);
            LinearLayout.LayoutParams params1 = new LinearLayout.LayoutParams(GetSizeInDp(10), GetSizeInDp(10));
            params1.Gravity = GravityFlags.Center;
            ivCategory.LayoutParameters = params1;
            ivCategory.SetForegroundGravity(GravityFlags.Center);
            ivCategory.SetImageDrawable(ResourcesCompat.GetDrawable(Resources, GetDrawableNumSquare(squareColor), null));

            TextView prizeText = new TextView(Activity);
            prizeText.Text = prizeDescription;
            var flp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            flp.AddRule(LayoutRules.CenterInParent);
            flp.SetMargins(GetSizeInDp(4), 0, 0, 0);
            prizeText.LayoutParameters = flp;
            prizeText.SetTextSize(Android.Util.ComplexUnitType.Sp, 10);
            prizeText.Gravity = GravityFlags.Center;
            prizeText.SetTextColor(Color.Black);

            TextView prizeAmountText = new TextView(Activity);
            prizeAmountText.Text = prizeAmount.ToString("C2", nfi) + "€";
            RelativeLayout.LayoutParams parms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            parms.AddRule(LayoutRules.CenterInParent);
            prizeAmountText.LayoutParameters = parms;
            prizeAmountText.SetTextSize(Android.Util.ComplexUnitType.Sp, 10);
            prizeAmountText.Gravity = GravityFlags.Center;
            prizeAmountText.SetTextColor(Color.Black);
            prizeAmountText.Typeface = Typeface.DefaultBold;

            ll.AddView(ivCategory);
            ll.AddView(prizeText);
            ll.AddView(prizeAmountText);

            return ll;
        }

        /// <summary>
        /// Obtiene el precio total del premio
        /// </summary>
        /// <returns>El string con la cantidad total del grand total</returns>
        private string GetTotalPrize()
        {
            // Adds up the bet amounts, the auxiliary prizes and the related plays, each parsed
            // from text that uses '.' for decimals. A 'reintegro' prize of '0.00' counts as the
            // play price instead, minus 1 when a Joker is set. For example, bets '3.00' and empty,
            // a '0.00' reintegro, price 2 and a Joker give 3 + 1 = 4, shown as '4,00' followed by
            // '€'.
            string prize = "0,00€";
            double grandTotal = 0;
            if (jugada.Comprobador.Apuestas != null && jugada.Comprobador.Apuestas.Length > 0)
            {
                for (int i = 0; i < jugada.Comprobador.Apuestas.Length; i++)
                {
                    if (!string.IsNullOrEmpty(jugada.Comprobador.Apuestas[i].ImportePremio))
                    {
                        grandTotal = (grandTotal + double.Parse(jugada.Comprobador.Apuestas[i].ImportePremio.Replace(".", ","), nfi));
                    }
                }
            }

            if (jugada.Comprobador.PremiosAuxiliares != null && jugada.Comprobador.PremiosAuxiliares.Count() > 0)
            {
                foreach (PremioAuxiliar pa in jugada.Comprobador.PremiosAuxiliares)
                {
                    if (!string.IsNullOrEmpty(pa.ImportePremio))
                    {
                        if (pa.Tipo == "reintegro" && pa.ImportePremio == "0.00")
                        {
                            if (!string.IsNullOrEmpty(jugada.valores_jugada.Joker))
                            {
                                grandTotal = (grandTotal + (jugada.Precio - 1));
                            }
                            else
                            {
                                grandTotal = (grandTotal + jugada.Precio);
                            }
                        }
                        else
                        {
                            grandTotal = (grandTotal + double.Parse(pa.ImportePremio.Replace(".", ","), nfi));
                        }
                    }
                }
            }

            if (jugada.Comprobador.JugadasRelacionadas != null && jugada.Comprobador.JugadasRelacionadas.Count > 0)
            {
                foreach (JugadasRelacionada jr in jugada.Comprobador.JugadasRelacionadas)
                {
                    if (!string.IsNullOrEmpty(jr.ImportePremio))
                    {
                        grandTotal = (grandTotal + double.Parse(jr.ImportePremio.Replace(".", ","), nfi));
                    }
                }
            }

            // A sum of zero or less keeps the fixed text '0,00€'. Positive sums are rounded to two
            // decimals by C2.
            if (grandTotal > 0)
            {
                prize = grandTotal.ToString("C2", nfi) + "€";
            }

            return prize;
        }

        /// <summary>
        /// Attached only to the checked image of a play without a prize. It acts only when
        /// Constants.ee_mode is set, and then swaps the banner background and the checked image.
        /// </summary>
        private void PrizeCheckerFrg_Click(object sender, EventArgs e)
        {
            if(RalsaRex.Constants.ee_mode)
            {
                fragmentView.FindViewById<LinearLayout>(Resource.Id.fragment_refund_baniner).SetBackgroundResource(Resource.Drawable.FondoRedondo);
                fragmentView.FindViewById<ImageView>(Resource.Id.checker_prize_checked).SetImageResource(Resource.Drawable.comprobadoee);
            }
        }

        /// <summary>
        /// A partir de un juego obtiene el resource al que debe de apuntar el imageView de la imagen del juego
        /// </summary>
        /// <param name="gameId">Id del juego</param>
        /// <returns>El resource del drawable</returns>
        private int GetDrawableGame(int gameId)
        {
            // Games 6, 7 and 8 share one icon, and 999 has its own. Any id not listed returns -1.
            switch (gameId)
            {
                case 1:
                    return Resource.Drawable.icBubbleLae;
                case 3:
                    return Resource.Drawable.icBubblePrimitiva;
                case 4:
                    return Resource.Drawable.icBubbleEuromillon;
                case 5:
                    return Resource.Drawable.icBubbleQuiniela;
                case 6:
                    return Resource.Drawable.icBubbleBonoloto;
                case 7:
                    return Resource.Drawable.icBubbleBonoloto;
                case 8:
                    return Resource.Drawable.icBubbleBonoloto;
                case 11:
                    return Resource.Drawable.icBubbleLag;
                case 999:
                    return Resource.Drawable.icBubbleColaboration;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Devuelve la imagen de cada circulo numérico si no está acertado, si no devuelve la imagen acertada
        /// </summary>
        /// <param name="isVisible">Si está acertado o no</param>
        /// <param name="num">En caso de acierto, un número que indica la categoría obtenida</param>
        /// <returns>El imageView con la imagen a mostrar</returns>
        private ImageView GetCircleImg(bool isVisible, int num)
        {
            // Returns a square image centered in its parent. It shows a colored circle from
            // GetDrawableNumCircle(num) when isVisible is true; otherwise it shows the plain ball
            // and num is not read.
            ImageView img = new ImageView(Activity);
            // GetSizeInDp multiplies by the screen density and truncates the result, so 26 dp is
            // 52 px at density 2 and 39 px at density 1.5.
            FrameLayout.LayoutParams di = new FrameLayout.LayoutParams(GetSizeInDp(26), GetSizeInDp(26));
            di.Gravity = GravityFlags.Center;
            img.LayoutParameters = di;
            img.SetForegroundGravity(GravityFlags.Center);
            if (isVisible)
            {
                img.SetImageDrawable(Activity.GetDrawable(GetDrawableNumCircle(num)));
            }
            else
            {
                img.SetImageDrawable(Activity.GetDrawable(Resource.Drawable.bola));
            }
            return img;
        }

        /// <summary>
        /// Convierte a pixeles el tamaño de la imagen de debe mostrar a partir de un int
        /// </summary>
        /// <param name="dpValue">En valor int que se quiere convertir (de 0 a 46)</param>
        /// <returns>El tamaño a mostrar en la interfaz de la imagen</returns>
        private int GetSizeInDp(int dpValue)
        {
            // Get the screen's density scale
            float scale = Activity.Resources.DisplayMetrics.Density;
            // Convert the dps to pixels, based on density scale
            return (int)(dpValue * scale);
        }

        /// <summary>
        /// Obtiene el drawable correspondiente a el cuadrado del número que se debe de mostrar a partir de un numero por parámetro
        /// </summary>
        /// <param name="betNumber">El número para obtener el drawable </param>
        /// <returns>El resource del drawable</returns>
        private int GetDrawableNumCircle(int betNumber)
        {
            // Fifteen entries, so valid indices run from 0 to 14. Indices 0–5 and 6–11 repeat the
            // same six circles, 12 repeats the first, and 13 and 14 hold two more. Stars and Joker
            // hits use 13 and reintegro hits use 14. An index outside 0–14 throws
            // ArgumentOutOfRangeException.
            List<int> listRs = new List<int>() { Resource.Drawable.bolaA, Resource.Drawable.bolaB, Resource.Drawable.bolaC, Resource.Drawable.bolaD, Resource.Drawable.bolaE, Resource.Drawable.bolaF,
                Resource.Drawable.bolaA, Resource.Drawable.bolaB, Resource.Drawable.bolaC, Resource.Drawable.bolaD, Resource.Drawable.bolaE, Resource.Drawable.bolaF, Resource.Drawable.bolaA, Resource.Drawable.bolaG, Resource.Drawable.bolaH};
            return listRs[betNumber];
        }

        /// <summary>
        /// Obtiene el drawable correspondiente a el cuadrado del número que se debe de mostrar a partir de un numero por parámetro
        /// </summary>
        /// <param name="betNumber">El número para obtener el drawable </param>
        /// <returns>El resource del drawable</returns>
        private int GetDrawableNumSquare(int betNumber)
        {
            // Sixteen entries, so valid indices run from 0 to 15. Up to index 12 they follow the
            // same pattern as the circle list, and three more follow. Joker lines use 13,
            // reintegro and clave lines use 14, related plays use 15, and category lines pass
            // Numero-1.
            List<int> listRs = new List<int>() { Resource.Drawable.cuadradoA, Resource.Drawable.cuadradoB, Resource.Drawable.cuadradoC, Resource.Drawable.cuadradoD, Resource.Drawable.cuadradoE, Resource.Drawable.cuadradoF,
                Resource.Drawable.cuadradoA, Resource.Drawable.cuadradoB, Resource.Drawable.cuadradoC, Resource.Drawable.cuadradoD, Resource.Drawable.cuadradoE, Resource.Drawable.cuadradoF, Resource.Drawable.cuadradoA, Resource.Drawable.cuadradoG, Resource.Drawable.cuadradoJ, Resource.Drawable.cuadradoI};
            return listRs[betNumber];
        }

        /// <summary>
        /// Evento del botón de compartir jugada, comprueba que la jugada se pueda compartir y 
        /// en caso afirmativo abre un menú para compartirla como un link
        /// </summary>
        /// <param name="sender">El origen del evento</param>
        /// <param name="e">La jugada asociada al evento</param>
        private void CompartirEvento(object sender, Boletos e)
        {
            try
            {
                // Nothing happens without a link. The message combines the logged-in client's
                // name, the game name and the link, and is sent as a plain-text ACTION_SEND
                // intent. Any exception, such as having no app to handle the intent, shows an
                // error toast.
                if(!string.IsNullOrEmpty(jugada.Link))
                {
                    Intent sendIntent = new Intent();
                    sendIntent.SetAction(Intent.ActionSend);
                    sendIntent.PutExtra(Intent.ExtraText, "Tu amigo " + RalsaRex.Constants.cliente.nombre + " quiere compartir su jugada de " + JuegoUtils.ObtenerNombreSorteo(jugada.JuegoId,false) + " y sus premios. Puedes aceptar aquí: " + jugada.Link);
                    sendIntent.SetType("text/plain");
                    StartActivity(sendIntent);
                }
            }
            catch (Exception)
            {
                Toast.MakeText(Activity, "Error al compartir", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Evento del botón de abonar jugada, pregunta al usuario si quiere abonar la jugada y 
        /// en caso afirmativo abona la jugada para todos los sorteos futuros
        /// </summary>
        /// <param name="sender">El origen del evento</param>
        /// <param name="e">La jugada asociada al evento</param>
        private void AbonarseEvento(object sender, Boletos e)
        {
            // Asks for confirmation first; Cancel does nothing. On accept, a progress dialog that
            // cannot be cancelled stays up while the service subscribes the play by e.Id. A toast
            // then reports the boolean result, and the dialog closes after the await.
            var alert = new AlertDialog.Builder(Activity);
            alert.SetTitle("¿Quieres jugar cada semana esta jugada?");
            alert.SetMessage("Cada lunes se renovará automáticamente para toda la semana");

            alert.SetPositiveButton("Aceptar", async (senderAlert, args) =>
            {
                ProgressDialog dialog = new ProgressDialog(Activity);
                dialog.SetMessage("Procesando petición");
                dialog.SetCancelable(false);
                dialog.Show();
                bool data = await _UserService.AbonarseJugada(e.Id);
                if (data)
                {
                    Toast.MakeText(Activity, "¡Enhorabuena!, Te has abonado correctamente a la jugada. ¡Mucha suerte!", ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(Activity, "Ups... No se ha podido abonar a la jugada. Vuelve a intentarlo más tarde", ToastLength.Long).Show();
                }
                dialog.Dismiss();
            });

            alert.SetNegativeButton("Cancelar", (senderAlert, args) => { });

            Dialog alertDialog = alert.Create();
            alertDialog.Show();
        }

        /// <summary>
        /// Evento del botón de abonar jugada, pregunta al usuario si quiere desabonar la jugada y 
        /// en caso afirmativo desabona la jugada para todos los sorteos futuros
        /// </summary>
        /// <param name="sender">El origen del evento</param>
        /// <param name="e">La jugada asociada al evento</param>
        private void AbonarseAbandonarEvento(object sender, Boletos e)
        {
            // Same flow as AbonarseEvento, but it sends the subscription id e.Abono.Id, so the
            // play must have an Abono. BottomBarInitialization wires it only for an active
            // subscription owned by the logged-in client.
            var alert = new AlertDialog.Builder(Activity);
            alert.SetTitle("¿Quieres eliminar el abono?");
            alert.SetMessage("Dejarás de renovar automáticamente la jugada para todos los sorteos");

            alert.SetPositiveButton("Aceptar", async (senderAlert, args) =>
            {
                ProgressDialog dialog = new ProgressDialog(Activity);
                dialog.SetMessage("Procesando petición");
                dialog.SetCancelable(false);
                dialog.Show();
                bool data = await _UserService.DesabonarseJugada(e.Abono.Id);
                if (data)
                {
                    Toast.MakeText(Activity, "¡Hecho!, Has eliminado correctamente el abono. ¡Recuerda que puedes volver a abonarte cuando quieras!", ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(Activity, "Ups... No se ha podido eliminar el abono. Vuelve a intentarlo más tarde", ToastLength.Long).Show();
                }
                dialog.Dismiss();
            });

            alert.SetNegativeButton("Cancelar", (senderAlert, args) => { });

            Dialog alertDialog = alert.Create();
            alertDialog.Show();
        }

        /// <summary>
        /// Evento del botón de abonar jugada, pregunta al usuario si quiere dejar de participar en una jugada compartida y 
        /// en caso afirmativo lo elimina de los participantes de la jugada
        /// </summary>
        /// <param name="sender">El origen del evento</param>
        /// <param name="e">La jugada asociada al evento</param>
        private void CompartirAbandonarEvento(object sender, Boletos e)
        {
            var alert = new AlertDialog.Builder(Activity);
            alert.SetTitle("Abandonar jugada");
            alert.SetMessage("Si abandonas la jugada compartida no participarás en los premios que se obtengan.");

            alert.SetPositiveButton("Aceptar", async (senderAlert, args) =>
            {
                ProgressDialog dialog = new ProgressDialog(Activity);
                dialog.SetMessage("Procesando petición");
                dialog.SetCancelable(false);
                dialog.Show();
                // Looks for the invitation whose guest id, as text, equals the logged-in user's
                // cliente_id, and sends that invitation's id. If none matches, -1 is sent.
                int idInvitacionJugada = -1;
                foreach (RalsaRex.Models.Compartir c in e.Invitaciones)
                {
                    if(c.InvitadoId.ToString() == RalsaRex.Constants.user.cliente_id)
                    {
                        idInvitacionJugada = c.Id;
                        break;
                    }
                }

                bool data = await _UserService.EliminarInvitacionJugada(idInvitacionJugada);
                if (data)
                {
                    Toast.MakeText(Activity, "Has abandonado la jugada correctamente." + 
                        "Ya no participarás en los premios que se puedan obtener.", 
                        ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(Activity, "Ha ocurrido un error. Vuelve a intentarlo más tarde.", ToastLength.Long).Show();
                }
                dialog.Dismiss();
            });

            alert.SetNegativeButton("Cancelar", (senderAlert, args) => { });

            Dialog alertDialog = alert.Create();
            alertDialog.Show();
        }

        /// <summary>
        /// Prepara la miniBar inferior del comprobador para mostrar los botones en consonancia con las jugadas encontradas
        /// </summary>
        private void BottomBarInitialization()
        {
            // RepetirJuego runs first and sets the lower-left button. The upper-left button shares
            // the play or leaves a shared play, and the upper-right button subscribes or cancels.
            // Each action is wired on the image, the label and their container, so a tap anywhere
            // on the button raises the handler.
            RepetirJuego();

            if(jugada.PuedeCompartir && !string.IsNullOrEmpty(jugada.Link))
            {
                fragmentView.FindViewById<ImageView>(Resource.Id.fragment_prizechecker_imgUpLeft).SetImageResource(Resource.Drawable.compartirA2);
                fragmentView.FindViewById<TextView>(Resource.Id.checker_tv_UpLeft).SetTextColor(Color.Black);
                fragmentView.FindViewById<ImageView>(Resource.Id.fragment_prizechecker_imgUpLeft).Click += delegate 
                {
                    CompartirHandler(this,jugada);
                };

                fragmentView.FindViewById<TextView>(Resource.Id.checker_tv_UpLeft).Click += delegate
                {
                    CompartirHandler(this, jugada);
                };

                fragmentView.FindViewById<LinearLayout>(Resource.Id.fragment_bottom_UpLeft).Click += delegate
                {
                    CompartirHandler(this, jugada);
                };
            }

            // Subscribing is offered when the play allows it and has either no subscription or a
            // cancelled one. The cancel branch below needs an active subscription, so the two
            // branches never both wire the upper-right button.
            if(jugada.PuedeAbonarse)
            {
                if(jugada.Abono == null || jugada.Abono.CanceladoEl != null)
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.checker_tv_UpRight).SetTextColor(Color.Black);
                    fragmentView.FindViewById<ImageView>(Resource.Id.fragment_prizechecker_imgUpRight).SetImageResource(Resource.Drawable.abonarA2);
                    fragmentView.FindViewById<ImageView>(Resource.Id.fragment_prizechecker_imgUpRight).Click += delegate
                    {
                        AbonarseHandler(this, jugada);
                    };

                    fragmentView.FindViewById<TextView>(Resource.Id.checker_tv_UpRight).Click += delegate
                    {
                        AbonarseHandler(this, jugada);
                    };

                    fragmentView.FindViewById<LinearLayout>(Resource.Id.fragment_bottom_UpRight).Click += delegate
                    {
                        AbonarseHandler(this, jugada);
                    };
                }
                
            }

            // Cancelling is offered only when the active subscription belongs to the logged-in
            // client, comparing ClienteId as text with cliente_id. It also relabels the button
            // 'CANCELAR'.
            if (jugada.Abono != null && jugada.Abono.CanceladoEl == null)
            {
                if (jugada.Abono.ClienteId.ToString() == RalsaRex.Constants.user.cliente_id)
                {
                    fragmentView.FindViewById<ImageView>(Resource.Id.fragment_prizechecker_imgUpRight).SetImageResource(Resource.Drawable.cancelarabonoA2);
                    fragmentView.FindViewById<TextView>(Resource.Id.checker_tv_UpRight).Text = "CANCELAR";
                    fragmentView.FindViewById<ImageView>(Resource.Id.fragment_prizechecker_imgUpRight).Click += delegate
                    {
                        AbonarseAbandonarHandler(this, jugada);
                    };

                    fragmentView.FindViewById<TextView>(Resource.Id.checker_tv_UpRight).Click += delegate
                    {
                        AbonarseAbandonarHandler(this, jugada);
                    };

                    fragmentView.FindViewById<LinearLayout>(Resource.Id.fragment_bottom_UpRight).Click += delegate
                    {
                        AbonarseAbandonarHandler(this, jugada);
                    };
                }
            }

            // CompartidaActiva changes only the colors; it wires no click.
            if(jugada.CompartidaActiva)
            {
                fragmentView.FindViewById<TextView>(Resource.Id.checker_tv_UpLeft).SetTextColor(Color.Black);
                fragmentView.FindViewById<ImageView>(Resource.Id.fragment_prizechecker_imgUpLeft).SetImageResource(Resource.Drawable.compartirA2);
            }

            // The label is 'COMPARTIR' when EsEscanedo is true, and the play's TxtCompartir
            // otherwise. When TxtCompartir is 'ABANDONAR', the label and the container raise
            // CompartirAbandonarHandler.
            if(jugada.EsEscanedo)
            {
                fragmentView.FindViewById<TextView>(Resource.Id.checker_tv_UpLeft).Text = "COMPARTIR";
            }
            else
            {
                fragmentView.FindViewById<TextView>(Resource.Id.checker_tv_UpLeft).Text = jugada.TxtCompartir;
            }

            if(jugada.TxtCompartir == "ABANDONAR")
            {
                fragmentView.FindViewById<TextView>(Resource.Id.checker_tv_UpLeft).Click += delegate
                {
                    CompartirAbandonarHandler(this, jugada);
                };

                fragmentView.FindViewById<LinearLayout>(Resource.Id.fragment_bottom_UpLeft).Click += delegate
                {
                    CompartirAbandonarHandler(this, jugada);
                };
            }
        }

        /// <summary>
        /// Prepaara la configuración visual del botón de repetir jugada y añade el evento click
        /// </summary>
        private void RepetirJuego()
        {
            // Games 6, 7, 8 and 11 get a grey label and no click. Any other game gets a black
            // label and a click that opens a RepetirFragment for this play on the activity's
            // FragmentManager.
            if (jugada.JuegoId == 6 || jugada.JuegoId == 7 || jugada.JuegoId == 8 || jugada.JuegoId == 11)
            {
                fragmentView.FindViewById<TextView>(Resource.Id.fragment_prizechecker_txtDownLeft).SetTextColor(Color.Rgb(155, 155, 155));
                fragmentView.FindViewById<ImageView>(Resource.Id.fragment_prizechecker_imgDownLeft).SetImageResource(Resource.Drawable.repetirA2);
            }
            else
            {
                fragmentView.FindViewById<TextView>(Resource.Id.fragment_prizechecker_txtDownLeft).SetTextColor(Color.Black);
                fragmentView.FindViewById<ImageView>(Resource.Id.fragment_prizechecker_imgDownLeft).SetImageResource(Resource.Drawable.repetirB2);
                fragmentView.FindViewById<LinearLayout>(Resource.Id.fragment_bottom_DownLeft).Click += delegate {
                    RepetirFragment repetirFragment = new RepetirFragment(jugada);
                    repetirFragment.Show(Activity.FragmentManager, "");
                };
            }
        }
    }
}
