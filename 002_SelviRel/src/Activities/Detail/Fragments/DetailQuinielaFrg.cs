/*
 * Shows one betting ticket, a Boletos, and lets the user act on it. OnCreateView picks the ticket
 * from one of three sources: a JSON argument, a fetch by ID, or the newest ticket in the user's
 * list. It then fills the bet rows, price, prize, shared participants and draw results from that
 * ticket and from the Resultados argument. The bottom bar's click listeners call the four handler
 * properties, which show confirmation dialogs and call UsuarioService. OnCreate must run before
 * OnCreateView, because it creates the services and the default lists and results that the view
 * code reads.
 */
using System;
using System.Collections.Generic;
using SelviRel.Adapters;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using Java.Util;
using Newtonsoft.Json;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fragment = Android.Support.V4.App.Fragment;
using System.Globalization;
using System.Threading.Tasks;
using RalsaRex;
using Android.Graphics;

namespace SelviRel.Activities.Detail.Fragments
{
    public class DetailQuinielaFrg : Fragment
    {
        /// <summary>
        /// Static, so every instance of the fragment shares one service; each OnCreate replaces it
        /// with a new UsuarioService, and the invitation dialog replaces it again.
        /// </summary>
        private static IUsuarioService _UserService;
        private static IJuegosService _GameService;

        /// <summary>
        /// The ticket every part of the view is built from; RepetirJuego, open_escrutinio and the
        /// bottom-bar handlers all read it after OnCreateView assigns it.
        /// </summary>
        private Boletos jugada;
        /// <summary>
        /// Target of ObtenerBoletoId; OnCreateView copies it into jugada on the fetch-by-ID path.
        /// </summary>
        private Boletos boleto;
        /// <summary>
        /// Target of ObtenerListaBoletos; OnCreateView scans it for the newest ticket when neither
        /// a JSON ticket nor an ID was passed.
        /// </summary>
        private List<Boletos> listBoletos;
        /// <summary>
        /// Starts as an empty list in OnCreate and is replaced by the "invitaciones" argument;
        /// OnCreateView copies it onto jugada.Invitaciones before deciding whether to show the
        /// shared section.
        /// </summary>
        private List<Compartir> invitaciones;
        /// <summary>
        /// Draw results from the "result" argument, or an empty Resultados from OnCreate when there
        /// are no arguments; they are shown only when their juego_id matches the ticket's JuegoId.
        /// </summary>
        private Resultados results;

        public ListView listView;
        private EscrutinioAdapter escrutinioAdapter;

        private LinearLayout layoutApuesta1;
        private LinearLayout layoutApuesta2;
        private LinearLayout layoutApuesta3;
        private LinearLayout layoutApuesta4;
        private LinearLayout layoutApuesta5;
        private LinearLayout layoutApuesta6;
        private LinearLayout layoutApuesta7;
        private LinearLayout layoutApuesta8;
        private LinearLayout layoutApuesta0;
        private LinearLayout layoutPremio;
        private LinearLayout layoutBoleto;
        private LinearLayout layoutCompartido;
        private TextView reintegro;

        private TextView fecha;
        private TextView precio;
        private TextView pedido;
        private TextView premio;
        private TextView fechaSorteo;
        private TextView combinacion;

        private TextView nombresCompartidos;
        private TextView participacionCompartidos;
        private TextView premiosCompartidos;

        /// <summary>
        /// Per-instance service that each subscribe, unsubscribe and leave dialog recreates just
        /// before its call.
        /// </summary>
        private UsuarioService _service;

        /// <summary>
        /// The three strings below hold their argument, or "Error" when the bundle lacks that key;
        /// OnCreateView compares against "Error" to choose a path.
        /// </summary>
        private string sorteoID;
        private string jugadaJSON;
        private string invitacionJSON;
        /// <summary>
        /// The four handlers are reset to null and reassigned in every OnCreateView. Click
        /// listeners read the property when tapped, so a later reassignment takes effect on views
        /// already wired.
        /// </summary>
        public EventHandler<Boletos> CompartirHandler { get; set; }
        public EventHandler<Boletos> AbonarseHandler { get; set; }
        public EventHandler<Boletos> CompartirAbandonarHandler { get; set; }
        public EventHandler<Boletos> AbonarseAbandonarHandler { get; set; }

        /// <summary>
        /// Root of the inflated layout; the local function in OnCreateView and RepetirJuego look up
        /// their views through it.
        /// </summary>
        public View fragmentView;

        /// <summary>
        /// Returns a fragment with no Arguments bundle; OnCreateView reads all of its inputs from
        /// Arguments.
        /// </summary>
        public static DetailQuinielaFrg newInstance()
        {
            var fragment = new DetailQuinielaFrg();
            return fragment;
        }

        /// <summary>
        /// The fetch runs off the UI thread and is waited for, so boleto holds the ticket when
        /// this returns.
        /// </summary>
        public void ObtenerBoletoId(string sorteoId)
        {
            // The sorteoID field is passed as the ID, and both flags are false.
            boleto = Task.Run(() => _UserService.ObtenerBoletoPorID(sorteoID,false,false)).Result;
        }

        /// <summary>
        /// The fetch runs off the UI thread and is waited for, so listBoletos holds the list when
        /// this returns.
        /// </summary>
        public void ObtenerListaBoletos()
        {
            listBoletos = Task.Run(() => _UserService.ObtenerBoletos()).Result;
        }

        public async void ObtenerInvitaciones()
        {
        }

        public async void ObtenerSorteo()
        {
        }
        /// <summary>
        /// Creates the services and gives invitaciones, boleto, listBoletos and results non-null
        /// defaults. OnCreateView relies on these when arguments or fetches do not replace them.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _UserService = new UsuarioService();
            _GameService = new JuegosService();
            invitaciones = new List<Compartir>();
            boleto = new Boletos();
            listBoletos = new List<Boletos>();
            results = new Resultados();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
           Bundle savedInstanceState)
        {
            // The layout is inflated without attaching it to the container; the fragment manager
            // adds the returned view.
            fragmentView = inflater.Inflate(Resource.Layout.DetailQuiniela, container, false);

            GASConnect.GetGASInstance().Track_App_Page("Detalle Quiniela");

            var arguments = this.Arguments;


            if (arguments != null)
            {
                // A missing string becomes "Error", which marks that argument as absent for the
                // path choice further down.
                sorteoID = arguments.GetString("sorteoID") ?? "Error";
                jugadaJSON = arguments.GetString("jugada") ?? "Error";
                invitacionJSON = arguments.GetString("invitacionID") ?? "Error";
                // The two JSON arguments are deserialized with no fallback value; the results and
                // invitation list are later read straight from these fields.
                invitaciones = JsonConvert.DeserializeObject<List<Compartir>>(arguments.GetString("invitaciones"));
                results = JsonConvert.DeserializeObject<Resultados>(arguments.GetString("result"));
            }
            layoutApuesta0 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_apuesta_0);
            layoutApuesta1 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_apuesta_1);
            layoutApuesta2 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_apuesta_2);
            layoutApuesta3 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_apuesta_3);
            layoutApuesta4 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_apuesta_4);
            layoutApuesta5 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_apuesta_5);
            layoutApuesta6 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_apuesta_6);
            layoutApuesta7 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_apuesta_7);
            layoutApuesta8 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_apuesta_8);
            layoutBoleto = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_boleto);
            layoutPremio = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_premio);
            layoutCompartido = fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_compartido);

            // Nulling first means the += below leaves exactly one delegate on each property, even
            // if the view is created again.
            CompartirHandler = null;
            CompartirAbandonarHandler = null;
            AbonarseHandler = null;
            AbonarseAbandonarHandler = null;

            // Shares a ticket through the system chooser. It first fetches the ticket again by Id,
            // passing true for the second flag, and true for the third only when e.Compartida is
            // null. The message text uses the fetched ticket's Link and the game name from
            // JuegoUtils.
            CompartirHandler += async (object sender, Boletos e) =>
            {
                Boletos b;
                if (e.Compartida == null)
                {
                    b = await _UserService.ObtenerBoletoPorID(e.Id.ToString(), true, true);
                }
                else
                {
                    b = await _UserService.ObtenerBoletoPorID(e.Id.ToString(), true, false);
                }

                // Any exception while building or starting the ACTION_SEND intent, for example
                // when no app can handle it, is turned into a long toast. The fetch above sits
                // outside this try block.
                try
                {
                    var sendIntent = new Intent();
                    sendIntent.SetAction(Intent.ActionSend);
                    sendIntent.PutExtra(Intent.ExtraText, "Tu amigo " + Constants.cliente.nombre + " quiere compartir su jugada de " + JuegoUtils.ObtenerNombreSorteo(b.JuegoId,false) + " y sus premios. Puedes aceptar aquí: " + b.Link);
                    sendIntent.SetType("text/plain");
                    StartActivity(sendIntent);
                }
                catch (Exception)
                {
                    Toast.MakeText(this.Activity,"Error al compartir",ToastLength.Long).Show();
                }
            };

            // Asks for confirmation before subscribing the ticket to weekly renewal. Only
            // "Aceptar" calls AbonarseJugada with the ticket Id; "Cancelar" does nothing.
            AbonarseHandler += (object sender, Boletos e) =>
            {
                //SHOW DIALOG
                var alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("¿Quieres jugar cada semana esta jugada?");
                alertDialog.SetMessage("Cada lunes se renovará automáticamente para toda la semana");
                alertDialog.SetPositiveButton("Aceptar", async delegate (object senderAlert, DialogClickEventArgs args)
                {
                    _service = new UsuarioService();
                    // The non-cancelable progress dialog blocks other taps until the call returns;
                    // it is dismissed after the toast that reports the boolean result.
                    ProgressDialog pr = new ProgressDialog(this.Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();

                    bool response = await _service.AbonarseJugada(e.Id);
                    if (response)
                    {
                        Toast.MakeText(this.Activity, "¡Enhorabuena!, Te has abonado correctamente a la jugada. ¡Mucha suerte!", ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(this.Activity, "Ups... No se ha podido abonar a la jugada. Vuelve a intentarlo más tarde", ToastLength.Long).Show();
                    }
                    pr.Dismiss();
                });
                alertDialog.SetNegativeButton("Cancelar", delegate (object senderAlert, DialogClickEventArgs args) { });
                Dialog dialog = alertDialog.Create();
                dialog.Show();
            };

            // Same dialog pattern as subscribing, but it cancels through e.Abono.Id, so it is only
            // wired when the ticket has an active Abono owned by the current client.
            AbonarseAbandonarHandler += (object sender, Boletos e) =>
            {
                //SHOW DIALOG
                var alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("¿Quieres eliminar el abono?");
                alertDialog.SetMessage("Dejarás de renovar automáticamente la jugada para todos los sorteos");
                alertDialog.SetPositiveButton("Aceptar", async delegate (object senderAlert, DialogClickEventArgs args)
                {
                    _service = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(this.Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();

                    bool response = await _service.DesabonarseJugada(e.Abono.Id);
                    if (response)
                    {
                        Toast.MakeText(this.Activity, "¡Hecho!, Has eliminado correctamente el abono. ¡Recuerda que puedes volver a abonarte cuando quieras!", ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(this.Activity, "Ups... No se ha podido eliminar el abono. Vuelve a intentarlo más tarde", ToastLength.Long).Show();
                    }
                    pr.Dismiss();
                });
                alertDialog.SetNegativeButton("Cancelar", delegate (object senderAlert, DialogClickEventArgs args) { });
                Dialog dialog = alertDialog.Create();
                dialog.Show();
            };

            // Leaves a shared ticket. After confirmation it looks up the current user's invitation
            // and asks the service to delete it.
            CompartirAbandonarHandler += (object sender, Boletos e) =>
            {
                //SHOW DIALOG
                var alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Abandonar jugada");
                alertDialog.SetMessage("Si abandonas la jugada compartida no participarás en los premios que se obtengan.");
                alertDialog.SetPositiveButton("Aceptar", async delegate (object senderAlert, DialogClickEventArgs args)
                {
                    _service = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(this.Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();

                    // Stays -1 when no invitation's InvitadoId, as a string, equals
                    // Constants.user.cliente_id; that -1 is then sent to EliminarInvitacionJugada.
                    // The loop stops at the first match.
                    int invitacionID = -1;
                    foreach(Compartir comp in e.Invitaciones)
                    {
                        if(comp.InvitadoId.ToString() == Constants.user.cliente_id)
                        {
                            invitacionID = comp.Id;
                            break;
                        }
                    }

                    bool response = await _service.EliminarInvitacionJugada(invitacionID);
                    if (response)
                    {
                        Toast.MakeText(this.Activity, "Has abandonado la jugada correctamente." +
                            "Ya no participarás en los premios que se puedan obtener.", ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(this.Activity, "Ha ocurrido un error. Vuelve a intentarlo más tarde.", ToastLength.Long).Show();
                    }
                    pr.Dismiss();
                });
                alertDialog.SetNegativeButton("Cancelar", delegate (object senderAlert, DialogClickEventArgs args) { });
                Dialog dialog = alertDialog.Create();
                dialog.Show();
            };

            // Sets up the bottom bar for one ticket: repeat, share, subscribe or cancel, and
            // leave. Each action is wired on three views, the icon, the label and the enclosing
            // layout, so a tap on any of them triggers it.
            void IniciarBarraInferior(Boletos item)
            {
                // RepetirJuego reads the jugada field, not item, so this relies on item being
                // jugada, as in the only call below.
                RepetirJuego();
                if (item.PuedeCompartir)
                {
                    fragmentView.FindViewById<ImageView>(Resource.Id.iconCompartir).SetImageResource(Resource.Drawable.icono);
                    fragmentView.FindViewById<ImageView>(Resource.Id.iconCompartir).Click += (sender, e) => CompartirHandler(this, item);
                    fragmentView.FindViewById<TextView>(Resource.Id.txtCompartir).Click += (sender, e) => CompartirHandler(this, item);
                    fragmentView.FindViewById<LinearLayout>(Resource.Id.ll_compartir).Click += (sender, e) => CompartirHandler(this, item);
                }

                // Subscribe is offered only when the ticket allows it and has no active Abono. An
                // Abono with a CanceladoEl value counts as inactive, so a cancelled subscription
                // can be renewed.
                if (item.PuedeAbonarse)
                {
                    if (item.Abono == null || item.Abono.CanceladoEl != null)
                    {
                        fragmentView.FindViewById<TextView>(Resource.Id.txtAbonar).SetTextColor(Color.Black);
                        fragmentView.FindViewById<ImageView>(Resource.Id.iconAbonar).SetImageResource(Resource.Drawable.broch);
                        fragmentView.FindViewById<ImageView>(Resource.Id.iconAbonar).Click += (sender, e) => AbonarseHandler(this, item);
                        fragmentView.FindViewById<TextView>(Resource.Id.txtAbonar).Click += (sender, e) => AbonarseHandler(this, item);
                        fragmentView.FindViewById<LinearLayout>(Resource.Id.ll_abonar).Click += (sender, e) => AbonarseHandler(this, item);
                    }
                }

                // An active Abono turns the same button into "CANCELAR", but only for the client
                // who owns it. When another client owns it, neither branch attaches a listener.
                if(item.Abono != null && item.Abono.CanceladoEl == null)
                {
                    if(item.Abono.ClienteId.ToString() == Constants.user.cliente_id)
                    {
                        fragmentView.FindViewById<ImageView>(Resource.Id.iconAbonar).SetImageResource(Resource.Drawable.cancel);
                        fragmentView.FindViewById<TextView>(Resource.Id.txtAbonar).Text = "CANCELAR";
                        fragmentView.FindViewById<ImageView>(Resource.Id.iconAbonar).Click += (sender, e) => AbonarseAbandonarHandler(this, item);
                        fragmentView.FindViewById<TextView>(Resource.Id.txtAbonar).Click += (sender, e) => AbonarseAbandonarHandler(this, item);
                        fragmentView.FindViewById<LinearLayout>(Resource.Id.ll_abonar).Click += (sender, e) => AbonarseAbandonarHandler(this, item);
                    }
                }

                if (item.CompartidaActiva)
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.txtCompartir).SetTextColor(Color.Black);
                    fragmentView.FindViewById<ImageView>(Resource.Id.iconCompartir).SetImageResource(Resource.Drawable.icono);
                }

                // Scanned tickets always show "COMPARTIR"; other tickets show the server-provided
                // TxtCompartir.
                if (item.EsEscanedo)
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.txtCompartir).Text = "COMPARTIR";
                }
                else
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.txtCompartir).Text = item.TxtCompartir;
                }

                // The "ABANDONAR" check uses TxtCompartir itself, so it can apply even to a
                // scanned ticket whose label was set to "COMPARTIR" above.
                if (item.TxtCompartir == "ABANDONAR")
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.txtCompartir).Click += (sender, e) => CompartirAbandonarHandler(this, item);
                    fragmentView.FindViewById<LinearLayout>(Resource.Id.ll_compartir).Click += (sender, e) => CompartirAbandonarHandler(this, item);
                }
            }

            reintegro = fragmentView.FindViewById<TextView> (Resource.Id.txt_boleto_reintegro);
            fecha = fragmentView.FindViewById<TextView>(Resource.Id.txt_fecha_boleto);
            precio = fragmentView.FindViewById<TextView>(Resource.Id.txt_precio);
            pedido = fragmentView.FindViewById<TextView>(Resource.Id.txt_pedido);
            premio = fragmentView.FindViewById<TextView>(Resource.Id.txt_premio);
            fechaSorteo = fragmentView.FindViewById<TextView>(Resource.Id.txt_fecha_sorteo);
            combinacion = fragmentView.FindViewById<TextView>(Resource.Id.txt_combinacion);

            nombresCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.txtNombreCompartidos);
            participacionCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.txtParticipacion);
            premiosCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.txtPremios);

            // Every section starts hidden. Later steps reveal only the bet rows the ticket has and
            // the sections that its data or the results support.
            layoutApuesta1.Visibility = ViewStates.Invisible;
            layoutApuesta2.Visibility = ViewStates.Invisible;
            layoutApuesta3.Visibility = ViewStates.Invisible;
            layoutApuesta4.Visibility = ViewStates.Invisible;
            layoutApuesta5.Visibility = ViewStates.Invisible;
            layoutApuesta6.Visibility = ViewStates.Invisible;
            layoutApuesta7.Visibility = ViewStates.Invisible;
            layoutApuesta8.Visibility = ViewStates.Invisible;
            layoutApuesta0.Visibility = ViewStates.Invisible;
            layoutBoleto.Visibility = ViewStates.Invisible;
            layoutPremio.Visibility = ViewStates.Invisible;
            layoutCompartido.Visibility = ViewStates.Invisible;

            // Ticket source in priority order: the serialized ticket, then a fetch by sorteoID,
            // then the newest ticket in the user's list.
            if (jugadaJSON != "Error")
            {
                this.jugada = JSON.DeserializeBoletoJSON(jugadaJSON);
            }
            else if (sorteoID != "Error")
            {
                ProgressDialog pr = new ProgressDialog(this.Activity);
                pr.SetMessage("Obteniendo boleto");
                pr.SetCancelable(false);
                pr.Show();

                // The fetch runs off the UI thread and is waited for, so jugada takes the fetched
                // ticket. The progress dialog is dismissed once the response arrives.
                ObtenerBoletoId(sorteoID);
                jugada = boleto;

                pr.Dismiss();
            }
            else {
                ProgressDialog pr = new ProgressDialog(this.Activity);
                pr.SetMessage("Obteniendo boleto");
                pr.SetCancelable(false);
                pr.Show();

                // The list is fetched off the UI thread and waited for. With zero items
                // the loop does not run, position stays 0, and boletos[0] throws.
                ObtenerListaBoletos();
                var boletos = listBoletos;
                // The 1700-01-01 starting point is earlier than any real creation date, so the
                // first parsed ticket always replaces it.
                var currentBetDate = DateTime.ParseExact("1700-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                var position = 0;
                for (var i = 0; i < boletos.Count; i++)
                {
                    var boletoActual = boletos[i];
                    // Creado_el must match "yyyy-MM-dd HH:mm:ss" exactly; otherwise ParseExact
                    // throws a FormatException. Because the comparison is strict, ties keep the
                    // earlier index: if items 1 and 2 share the newest timestamp, position stays
                    // 1.
                    var fechaCreacion = DateTime.ParseExact(boletoActual.Creado_el, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    if (fechaCreacion > currentBetDate)
                    {
                        currentBetDate = fechaCreacion;
                        position = i;
                    }
                }
                jugada = boletos[position];
                pr.Dismiss();
                // A positive simulated prize on the newest ticket triggers the app rating prompt.
                if (jugada.simulaciones.Premio > 0)
                {
                    SelviRel.utils.ClienteUtilsAndroid.RateApp(base.Activity);
                }
            }

            TextView numeroApuestas =  fragmentView.FindViewById<TextView>(Resource.Id.txtNumApuestas);
            // For example, NumApuestas 3 gives "3 APUESTA(S)".
            numeroApuestas.Text = (jugada.NumApuestas + " APUESTA(S)");

            // The bottom bar is set up before the rows are filled, since it only needs jugada and
            // the handler properties assigned above.
            IniciarBarraInferior(jugada);

            // Rows 1 to 8 are revealed cumulatively. With NumApuestas 3, rows 1 to 3 become
            // visible and read Apuestas[0] to Apuestas[2], while rows 4 to 8 stay invisible. Each
            // row shows its numeros one per line.
            if (jugada.NumApuestas >= 1) {
                layoutApuesta1.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txt_numeros_apuesta_1).Text = string.Join(System.Environment.NewLine, jugada.Apuestas[0].numeros.ToArray());
            }

            if (jugada.NumApuestas >=2) {
                layoutApuesta2.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txt_numeros_apuesta_2).Text = string.Join(System.Environment.NewLine, jugada.Apuestas[1].numeros.ToArray());
            }

            if (jugada.NumApuestas >= 3)
            {
                layoutApuesta3.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txt_numeros_apuesta_3).Text = string.Join(System.Environment.NewLine, jugada.Apuestas[2].numeros.ToArray());
            }

            if (jugada.NumApuestas >= 4)
            {
                layoutApuesta4.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txt_numeros_apuesta_4).Text = string.Join(System.Environment.NewLine, jugada.Apuestas[3].numeros.ToArray());
            }

            if (jugada.NumApuestas >= 5)
            {
                layoutApuesta5.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txt_numeros_apuesta_5).Text = string.Join(System.Environment.NewLine, jugada.Apuestas[4].numeros.ToArray());
            }

            if (jugada.NumApuestas >= 6)
            {
                layoutApuesta6.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txt_numeros_apuesta_6).Text = string.Join(System.Environment.NewLine, jugada.Apuestas[5].numeros.ToArray());
            }

            if (jugada.NumApuestas >= 7)
            {
                layoutApuesta7.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txt_numeros_apuesta_7).Text = string.Join(System.Environment.NewLine, jugada.Apuestas[6].numeros.ToArray());
            }

            if (jugada.NumApuestas >= 8)
            {
                layoutApuesta8.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txt_numeros_apuesta_8).Text = string.Join(System.Environment.NewLine, jugada.Apuestas[7].numeros.ToArray());
            }

            // The fixed labels 1 to 14, one per line, in txt_numeros_bombos.
            List<string> bombos = new List<string>();
            bombos.Add("1");
            bombos.Add("2");
            bombos.Add("3");
            bombos.Add("4");
            bombos.Add("5");
            bombos.Add("6");
            bombos.Add("7");
            bombos.Add("8");
            bombos.Add("9");
            bombos.Add("10");
            bombos.Add("11");
            bombos.Add("12");
            bombos.Add("13");
            bombos.Add("14");

            var text_numeros_bombos = fragmentView.FindViewById<TextView>(Resource.Id.txt_numeros_bombos);
            text_numeros_bombos.Text = string.Join(System.Environment.NewLine, bombos.ToArray());

            layoutApuesta0.Visibility = ViewStates.Visible;
            // Only the first element of each of uno and dos is shown. For example, uno ["1"] and
            // dos ["M"] give "Pleno al 15: 1 - M".
            fragmentView.FindViewById<TextView>(Resource.Id.txt_pleno_al_15).Text = "Pleno al 15: " + jugada.valores_jugada.Pleno_15.uno[0] + " - " + jugada.valores_jugada.Pleno_15.dos[0];

            // Two fixed decimals: a Precio of 1.5 shows "1.50€".
            precio.Text = "Precio: " + string.Format("{0:0.00}", jugada.Precio) + "€";
            // Scanned tickets show an empty order line in place of a PedidoId.
            if (!jugada.EsEscanedo)
            {
                pedido.Text = "Pedido ID: " + jugada.PedidoId;
            }
            else {
                pedido.Text = "";
            }
            fecha.Text = jugada.FechaBoleto;

            // A scanned, prized ticket shows its real PremioTotal and the winning combination, and
            // hides the shared section. Every other ticket shows the simulated prize.
            if (jugada.EsEscanedo && jugada.Premiado)
            {
                premio.Text = string.Format("{0:0.00}", jugada.PremioTotal) + "€";
                layoutPremio.Visibility = ViewStates.Visible;
                layoutCompartido.Visibility = ViewStates.Gone;
                fragmentView.FindViewById<LinearLayout>(Resource.Id.layout_combinacion_ganadora).Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txt_combinacion).Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txt_combinacion).Text = jugada.CombinacionGanadora;
            }
            else {
                premio.Text = string.Format("{0:0.00}", jugada.simulaciones.Premio) + "€";
            }

            // This check runs for whichever source supplied the ticket, so the list path can reach
            // RateApp here as well as above.
            if(jugada.simulaciones.Premio > 0)
            {
                SelviRel.utils.ClienteUtilsAndroid.RateApp(base.Activity);
            }

            ObtenerInvitaciones();
            // The ticket's own invitation list is replaced by the one from the arguments, or the
            // empty default from OnCreate.
            jugada.Invitaciones = invitaciones;
            // The shared section appears only when there is more than one invitation; a single
            // entry is treated as not shared.
            if (jugada.Invitaciones.Count > 1) {
                // A SorteoId of 0 hides the prize layout while the shared section is shown.
                if(jugada.simulaciones.SorteoId == 0)
                {
                    layoutPremio.Visibility = ViewStates.Gone;
                }
                layoutCompartido.Visibility = ViewStates.Visible;
                string porcentaje = "";

                // Each accepted participant gets an equal share: 4 accepted gives 100/4 = "25%",
                // and 3 accepted gives 33.333… formatted as "33.33%" by "0.##".
                porcentaje = string.Format("{0:0.##}", (100.0 / jugada.CountInvitacionesAceptadas)) + "%";

                // The three text columns are cleared and then appended to line by line, so row n
                // of names, percentages and prizes refers to the same invitation.
                nombresCompartidos.Text = "";
                premiosCompartidos.Text = "";
                participacionCompartidos.Text = "";

                foreach (Compartir c in jugada.Invitaciones)
                {
                    // Only accepted invitations (Aceptada == 1) add a row. Pending ones are
                    // skipped but still count toward the Invitaciones.Count check above.
                    if(c.Aceptada == 1)
                    {
                        // Names longer than 15 characters are cut to their first 15 plus "...". A
                        // 20-character name therefore shows as 15 characters and the ellipsis.
                        if (c.NombreInvitado.Length > 15)
                        {
                            nombresCompartidos.Text += c.NombreInvitado.Substring(0, 15) + "..." + System.Environment.NewLine;
                        }
                        else
                        {
                            nombresCompartidos.Text += c.NombreInvitado + System.Environment.NewLine;
                        }
                        participacionCompartidos.Text += porcentaje + System.Environment.NewLine;
                        premiosCompartidos.Text += c.Premio + "€" + System.Environment.NewLine;
                    }
                }

                // Beyond 10 accepted participants a summary line is added after the listed names.
                // With 13 accepted it carries the number 3.
                if (jugada.CountInvitacionesAceptadas > 10)
                {
                    nombresCompartidos.Text += "Y " + (jugada.CountInvitacionesAceptadas - 10) + "invitados más";

                }
            }

            // A non-zero SorteoId means the ticket is tied to a draw, so the draw date and the
            // results, when they belong to this game, are shown.
            if (jugada.simulaciones.SorteoId != 0)
            {
                layoutBoleto.Visibility = ViewStates.Visible;
                // Fecha is used when present, otherwise FechaSorteo.
                fechaSorteo.Text = "Sorteo " + (jugada.Fecha != null ? jugada.Fecha : jugada.FechaSorteo);
                ObtenerSorteo();
                Resultados r = results;
                // Results from another game are ignored, and the combination text keeps its layout
                // value.
                if (r.juego_id == jugada.JuegoId)
                {
                    var strResults = "";
                    combinacion.Text = "";
                    // Numbers are separated by ", ", and the last one is followed by two spaces so
                    // the extra values line up after it. With numeros [3, 15, 22] the text is "3,
                    // 15, 22  ".
                    for (int i = 0; i < r.numeros.Count; i++)
                    {
                        if (i == r.numeros.Count - 1)
                        {
                            strResults += r.numeros[i] + "  ";
                        }
                        else
                        {
                            strResults += r.numeros[i] + ", ";
                        }
                    }
                    // Each juego_id adds its own trailing values. For juego_id 1, with reintegro 7
                    // and complementario 40, the full text becomes "3, 15, 22  R:7  C:40";
                    // juego_id 4 adds a Joker line, and ids with no branch add nothing.
                    if (r.juego_id == 1)
                    {
                        strResults += ("R:" + r.valores_auxiliares.reintegro) + "  ";
                        strResults += ("C:" + r.valores_auxiliares.complementario);
                    }
                    else if (r.juego_id == 3)
                    {
                        strResults += "+ E1: " + r.valores_auxiliares.estrella_1 + ", " + ""+"E2: " + r.valores_auxiliares.estrella_2;
                    }
                    else if (r.juego_id == 4)
                    {
                        strResults += ("R:" + r.valores_auxiliares.reintegro) + "  ";
                        strResults += ("C:" + r.valores_auxiliares.complementario + " ");
                        strResults += System.Environment.NewLine + ("Joker: " + r.valores_auxiliares.joker);
                    }
                    else if (r.juego_id == 5)
                    {
                        strResults += ("R:" + r.valores_auxiliares.clave);
                    }
                    combinacion.Text = strResults;
                    layoutPremio.Visibility = ViewStates.Visible;
                    // The escrutinio link is wired only when matching results are shown.
                    fragmentView.FindViewById<TextView>(Resource.Id.txt_abrir_escrutinio).Click += open_escrutinio;
                }
            }

            // A present invitation ID means the screen was opened from a share link, so the user
            // is asked to accept or reject before doing anything else.
            if (invitacionJSON != "Error")
            {
                var alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("¿Quieres aceptar la jugada compartida?");
                alertDialog.SetMessage("Recuerda que también compartirás los premios");
                alertDialog.SetPositiveButton("Aceptar", async delegate (object senderAlert, DialogClickEventArgs args)
                {
                    // The static _UserService is replaced here, which also changes the service
                    // every other instance uses.
                    _UserService = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(this.Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();

                    // The dialog is dismissed before the toast, unlike the bottom-bar dialogs,
                    // which dismiss after it.
                    bool response = await _UserService.AceptarInvitacionJugada(invitacionJSON, true);
                    pr.Dismiss();
                    if (response)
                    {
                        Toast.MakeText(this.Activity, "Invitación aceptada", ToastLength.Short).Show();
                    }
                    else
                    {
                        Toast.MakeText(this.Activity, "Error al aceptar la invitación", ToastLength.Short).Show();
                    }
                });
                // Rejecting sends false for the same invitation and then closes the host activity
                // without waiting for a result toast.
                alertDialog.SetNegativeButton("Rechazar", async delegate (object senderAlert, DialogClickEventArgs args)
                {
                    await _UserService.AceptarInvitacionJugada(invitacionJSON, false);
                    this.Activity.Finish();
                });
                Dialog dialog = alertDialog.Create();
                dialog.Show();
            }

            // The ticket layout ends visible even when SorteoId is 0 and the block above did not
            // reveal it.
            layoutBoleto.Visibility = ViewStates.Visible;
            return fragmentView;

        }

        /// <summary>
        /// Greys out the repeat action for JuegoId 6, 7, 8 and 11 and attaches no listener to it
        /// for them. For every other game, each of the three views opens a RepetirFragment for the
        /// current jugada through the activity's FragmentManager.
        /// </summary>
        void RepetirJuego()
        {
            if (jugada.JuegoId == 6 || jugada.JuegoId == 7 || jugada.JuegoId == 8 || jugada.JuegoId == 11)
            {
                fragmentView.FindViewById<TextView>(Resource.Id.txtRepetirApuesta).SetTextColor(Color.Rgb(155, 155, 155));
                fragmentView.FindViewById<ImageView>(Resource.Id.iconRepetir).SetImageResource(Resource.Drawable.icon_repetir_gris);
            }
            else
            {
                fragmentView.FindViewById<TextView>(Resource.Id.txtRepetirApuesta).SetTextColor(Color.Black);
                fragmentView.FindViewById<ImageView>(Resource.Id.iconRepetir).SetImageResource(Resource.Drawable.icon_repetir);
                fragmentView.FindViewById<TextView>(Resource.Id.txtRepetirApuesta).Click += (sender, e) => {
                    (new RepetirFragment(jugada)).Show(this.Activity.FragmentManager, "");
                };
                fragmentView.FindViewById<ImageView>(Resource.Id.iconRepetir).Click += (sender, e) => {
                    (new RepetirFragment(jugada)).Show(this.Activity.FragmentManager, "");
                };
                fragmentView.FindViewById<LinearLayout>(Resource.Id.ll_repetirJuego).Click += (a,b) => {
                    (new RepetirFragment(jugada)).Show(this.Activity.FragmentManager, "");
                };
            }
        }

        /// <summary>
        /// Opens ResultsQuiniela for the ticket's draw. The SorteoId is passed as a string under
        /// "sorteoID", the same key this fragment reads from its own arguments.
        /// </summary>
        public void open_escrutinio(object o, EventArgs e)
        {
            Intent intent = new Intent();
            // The intent created just above is replaced by this explicit one that targets
            // ResultsQuiniela.
            intent = new Intent(this.Activity, typeof(ResultsQuiniela));
            intent.PutExtra("sorteoID",jugada.simulaciones.SorteoId.ToString());
            StartActivity(intent);
        }
    }
}
