/*
 * Shows the detail of one lottery ticket in an Android support fragment. OnCreateView picks the
 * ticket in one of three ways: from a serialized ticket in its Arguments, from a ticket ID fetched
 * through the user service, or else as the user's most recently created ticket. It then fills the
 * header, bet rows, refund line, price, prize and shared-participant columns and, when a draw is
 * linked, the winning combination. A bottom bar routes share, subscribe, unsubscribe, leave and
 * repeat taps to the four EventHandler properties, whose dialogs call the services asynchronously.
 * DibujarNumero and RepetirJuego read the jugada field and the inflated fragmentView, so both must
 * be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SelviRel.Activities;
using Android.Support.V4.App;
using RalsaRex.Services;
using RalsaRex.Utils;
using RalsaRex.Models;
using Android.Graphics;
using SelviRel.Adapters;
using Newtonsoft.Json;

namespace SelviRel.Activities.Detail.Fragments
{
    /// <summary>
    /// Fragment whose whole state is built in OnCreateView; the other private methods only read
    /// fields that OnCreateView has already filled.
    /// </summary>
    public class DetailBonolotoFrg : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Static, so every instance of this fragment shares these two services; each OnCreate
        /// replaces them, and the invitation dialog replaces _UserService again.
        /// </summary>
        static IUsuarioService _UserService;
        static IJuegosService _GameService;
        /// <summary>
        /// The ticket being displayed, chosen in OnCreateView; every later drawing step and every
        /// bottom-bar action reads it.
        /// </summary>
        Boletos jugada;
        /// <summary>
        /// Receives the result of ObtenerBoletoId; OnCreateView copies it into jugada right after
        /// the call.
        /// </summary>
        Boletos boleto;
        List<Boletos> listBoletos;
        List<Compartir> invitaciones;
        /// <summary>
        /// Draw result deserialized from the "result" argument; Sorteo is later pointed at this
        /// same object.
        /// </summary>
        Resultados results;
        Resultados Sorteo;
        public View fragmentView;
        /// <summary>
        /// Each of these four handlers is reset to null and given exactly one subscriber in
        /// OnCreateView, then raised by the bottom-bar click delegates.
        /// </summary>
        public EventHandler<Boletos> CompartirHandler { get; set; }
        public EventHandler<Boletos> AbonarseHandler { get; set; }
        public EventHandler<Boletos> CompartirAbandonarHandler { get; set; }
        public EventHandler<Boletos> AbonarseAbandonarHandler { get; set; }

        public ListView listView;
        EscrutinioAdapter escrutinioAdapter;
        LinearLayout layoutApuesta1;
        LinearLayout layoutApuesta2;
        LinearLayout layoutApuesta3;
        LinearLayout layoutApuesta4;
        LinearLayout layoutApuesta5;
        LinearLayout layoutApuesta6;
        LinearLayout layoutApuesta7;
        LinearLayout layoutApuesta8;
        TextView reintegro;
        TextView fecha;
        TextView precio;
        TextView pedido;
        TextView premio;
        TextView fechaSorteo;
        TextView combinacion;
        TextView nombresCompartidos;
        TextView participacionCompartidos;
        TextView premiosCompartidos;
        LinearLayout layoutPremio;
        LinearLayout layoutBoleto;
        LinearLayout layoutCompartido;
        /// <summary>
        /// These three hold the literal "Error" when their argument key is missing; OnCreateView
        /// branches on that value.
        /// </summary>
        string sorteoID;
        string jugadaJSON;
        string invitacionJSON;

        /// <summary>
        /// Replaced with a new UsuarioService each time a subscribe, unsubscribe or leave dialog is
        /// confirmed.
        /// </summary>
        UsuarioService _service;

        /// <summary>
        /// Returns a fragment with no Arguments. OnCreateView reads the keys sorteoID, jugada,
        /// invitacionID, invitaciones and result from that bundle, so callers set Arguments on the
        /// returned instance.
        /// </summary>
        public static DetailBonolotoFrg newInstance()
        {
            DetailBonolotoFrg fragment = new DetailBonolotoFrg();
            return fragment;
        }
        /// <summary>
        /// Gives the collections and services non-null defaults before OnCreateView runs, so a
        /// missing bundle still leaves empty invitation and result objects. Nothing is awaited here
        /// despite the async modifier.
        /// </summary>
        public override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _UserService = new UsuarioService();
            _GameService = new JuegosService();
            invitaciones = new List<Compartir>();
            boleto = new Boletos();
            listBoletos = new List<Boletos>();
            results = new Resultados();
        }

        public void ObtenerBoletoId(string sorteoId)
        {
            // Runs the service lookup on a pool thread and blocks the calling thread on Result
            // until the ticket arrives. OnCreateView relies on boleto being filled when this
            // returns.
            boleto = Task.Run(() => _UserService.ObtenerBoletoPorID(sorteoID, false, false)).Result;
        }
        public void ObtenerListaBoletos()
        {
            // Blocks on Result in the same way; the caller scans listBoletos immediately
            // afterwards.
            listBoletos = Task.Run(() => _UserService.ObtenerBoletos()).Result;
        }
        public async void ObtenerInvitaciones()
        {
        }
        public async void ObtenerSorteo()
        {
        }
        /// <summary>
        /// Inflates the ticket layout, chooses the ticket, wires the bottom bar and fills every
        /// section in a fixed order. View lookups come first, then the handler setup, then drawing,
        /// because DibujarNumero and IniciarBarraInferior write into fields assigned in the lookup
        /// block.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            fragmentView = inflater.Inflate(Resource.Layout.boleto_simple, container, false);
            // Records a page view under a fixed screen name each time the view is created.
            GASConnect.GetGASInstance().Track_App_Page("Detalle Bonoloto");
            var bundle = this.Arguments;
            if (bundle != null)
            {
                // A missing key becomes "Error" rather than null, which the ticket-selection
                // branches below test against.
                sorteoID = bundle.GetString("sorteoID") ?? "Error";
                jugadaJSON = bundle.GetString("jugada") ?? "Error";
                invitacionJSON = bundle.GetString("invitacionID") ?? "Error";
                // The invitation list and draw result arrive as JSON strings in the arguments and
                // replace the defaults set in OnCreate.
                invitaciones = JsonConvert.DeserializeObject<List<Compartir>>(bundle.GetString("invitaciones"));
                results = JsonConvert.DeserializeObject<Resultados>(bundle.GetString("result"));
            }
            // Selection order: a serialized ticket wins, then a ticket ID to fetch, and only when
            // both are absent the newest ticket from the user's list.
            if (jugadaJSON != "Error")
            {
                jugada = RalsaRex.Utils.JSON.DeserializeBoletoJSON(jugadaJSON);
            }
            else if (sorteoID != "Error")
            {
                // The dialog is not cancelable and is dismissed right after the blocking fetch
                // returns.
                ProgressDialog progressEditar = new ProgressDialog(Activity);
                progressEditar.SetMessage("Obteniendo boleto");
                progressEditar.SetCancelable(false);
                progressEditar.Show();
                ObtenerBoletoId(sorteoID);
                jugada = boleto;
                progressEditar.Dismiss();
            }
            else
            {
                ProgressDialog progressEditar = new ProgressDialog(Activity);
                progressEditar.SetMessage("Obteniendo boleto");
                progressEditar.SetCancelable(false);
                progressEditar.Show();
                ObtenerListaBoletos();
                var list = listBoletos;
                // Sentinel start date, earlier than any real creation date, so the first parsed
                // ticket always replaces it. If no ticket is later, listItem stays 0.
                var fechaMasActual = DateTime.ParseExact("1700-01-01", "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                int listItem = 0;

                // Keeps the index of the latest Creado_el. With dates 2020-05-01, 2021-03-10 and
                // 2021-03-10, index 1 wins, because the strict > keeps the earliest of equal
                // dates. ParseExact throws FormatException for any value not in yyyy-MM-dd
                // HH:mm:ss.
                for (int i = 0; i < list.Count; i++)
                {
                    DateTime fecha = DateTime.ParseExact(list[i].Creado_el, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    if (fecha > fechaMasActual)
                    {
                        fechaMasActual = fecha;
                        listItem = i;
                    }
                }

                // With an empty list this indexing throws ArgumentOutOfRangeException, since
                // listItem is still 0.
                jugada = list[listItem];
                progressEditar.Dismiss();

                // The rating prompt is offered only when the chosen ticket's simulated prize is
                // positive.
                if (jugada.simulaciones.Premio > 0)
                {
                    SelviRel.utils.ClienteUtilsAndroid.RateApp(Activity);
                }
            }

            layoutApuesta1 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutApuesta1);
            layoutApuesta2 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutApuesta2);
            layoutApuesta3 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutApuesta3);
            layoutApuesta4 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutApuesta4);
            layoutApuesta5 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutApuesta5);
            layoutApuesta6 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutApuesta6);
            layoutApuesta7 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutApuesta7);
            layoutApuesta8 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutApuesta8);
            layoutApuesta8 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutApuesta8);
            layoutBoleto = fragmentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.layoutResultados);
            layoutPremio = fragmentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.layoutPremio);
            layoutCompartido = fragmentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.layoutCompartido);
            layoutBoleto = fragmentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.layoutResultados);
            layoutPremio = fragmentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.layoutPremio);
            layoutCompartido = fragmentView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.layoutCompartido);

            // Clearing the handlers before adding one subscriber each means a recreated view
            // leaves exactly one delegate per property, not one per creation.
            CompartirHandler = null;
            CompartirAbandonarHandler = null;
            AbonarseHandler = null;
            AbonarseAbandonarHandler = null;

            // Fetches the ticket again to obtain its Link, then opens the system share sheet with
            // a plain-text invitation. The second boolean differs by whether Compartida is null.
            // Only the intent creation and StartActivity are inside the try, so a failure there
            // becomes a toast.
            CompartirHandler += async (object sender, Boletos e) =>
            {
                Boletos boleto;
                if (e.Compartida == null)
                {
                    boleto = await _UserService.ObtenerBoletoPorID(e.Id.ToString(), true, true);
                }
                else
                {
                    boleto = await _UserService.ObtenerBoletoPorID(e.Id.ToString(), true, false);
                }
                try
                {
                    var sendIntent = new Intent();
                    sendIntent.SetAction(Intent.ActionSend);
                    sendIntent.PutExtra(Intent.ExtraText, "Tu amigo " + RalsaRex.Constants.cliente.nombre + " quiere compartir su jugada de " + JuegoUtils.ObtenerNombreSorteo(boleto.JuegoId, false) + " y sus premios. Puedes aceptar aquí: " + boleto.Link);
                    sendIntent.SetType("text/plain");
                    StartActivity(sendIntent);
                }
                catch (Exception ex)
                {
                    Toast.MakeText(Activity, "Error al compartir", ToastLength.Long).Show();
                }
            };
            // Asks for confirmation. On Aceptar it shows a blocking progress dialog, awaits
            // AbonarseJugada with the ticket Id, reports the boolean outcome in a toast and
            // dismisses the progress dialog. Cancelar does nothing.
            AbonarseHandler += (object sender, Boletos e) =>
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetTitle("¿Quieres jugar cada semana esta jugada?");
                alert.SetMessage("Cada lunes se renovará automáticamente para toda la semana");
                alert.SetPositiveButton("Aceptar", async (senderAlert, args) =>
                {
                    _service = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();
                    if (await _service.AbonarseJugada(e.Id))
                    {
                        Toast.MakeText(Activity, "¡Enhorabuena!, Te has abonado correctamente a la jugada. ¡Mucha suerte!", ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(Activity, "Ups... No se ha podido abonar a la jugada. Vuelve a intentarlo más tarde", ToastLength.Long).Show();
                    }
                    pr.Dismiss();
                });
                alert.SetNegativeButton("Cancelar", (senderAlert, args) =>
                {

                });
                Dialog dialog = alert.Create();
                dialog.Show();
            };
            // Same confirm-then-call flow, but the service receives the subscription's own Id from
            // e.Abono, so this handler expects Abono to be non-null. The bottom bar only wires it
            // when an active subscription exists.
            AbonarseAbandonarHandler += (object sender, Boletos e) =>
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetTitle("¿Quieres eliminar el abono?");
                alert.SetMessage("Dejarás de renovar automáticamente la jugada para todos los sorteos");
                alert.SetPositiveButton("Aceptar", async (senderAlert, args) =>
                {
                    _service = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();
                    if (await _service.DesabonarseJugada(e.Abono.Id))
                    {
                        Toast.MakeText(Activity, "¡Hecho!, Has eliminado correctamente el abono. ¡Recuerda que puedes volver a abonarte cuando quieras!", ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(Activity, "Ups... No se ha podido eliminar el abono. Vuelve a intentarlo más tarde", ToastLength.Long).Show();
                    }
                    pr.Dismiss();
                });
                alert.SetNegativeButton("Cancelar", (senderAlert, args) =>
                {
                    //Canceled
                });
                Dialog dialog = alert.Create();
                dialog.Show();
            };

            // Leaving a shared ticket needs the invitation record of the current user, found by
            // comparing InvitadoId as a string with cliente_id.
            CompartirAbandonarHandler += (object sender, Boletos e) =>
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetTitle("Abandonar jugada");
                alert.SetMessage("Si abandonas la jugada compartida no participarás en los premios que se obtengan.");
                alert.SetPositiveButton("Aceptar", async (senderAlert, args) =>
                {
                    _service = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();
                    // Stays -1 when no invitation belongs to the current user; that value is still
                    // passed to EliminarInvitacionJugada.
                    int invitId = -1;
                    foreach (Compartir invitation in e.Invitaciones)
                    {
                        if (invitation.InvitadoId.ToString() == RalsaRex.Constants.user.cliente_id)
                        {
                            invitId = invitation.Id;
                            break;
                        }
                    }
                    if (await _service.EliminarInvitacionJugada(invitId))
                    {
                        Toast.MakeText(Activity, "Has abandonado la jugada correctamente.Ya no participarás en los premios que se puedan obtener.", ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(Activity, "Ha ocurrido un error. Vuelve a intentarlo más tarde.", ToastLength.Long).Show();
                    }
                    pr.Dismiss();
                });
                alert.SetNegativeButton("Cancelar", (senderAlert, args) =>
                {
                    //Canceled
                });
                Dialog dialog = alert.Create();
                dialog.Show();
            };


            // Local function that styles the share, subscribe and repeat buttons for one ticket
            // and attaches click delegates capturing item. Subscriptions use +=, so when
            // PuedeCompartir holds and TxtCompartir is "ABANDONAR", a tap on the share text or
            // layout raises both the share and leave handlers.
            void IniciarBarraInferior(Boletos item)
            {
                // Repeat button setup is independent of the ticket flags and reads jugada, not
                // item.
                RepetirJuego();
                // The share icon, text and layout all route to CompartirHandler so the whole
                // button area is tappable.
                if (item.PuedeCompartir)
                {
                    fragmentView.FindViewById<ImageView>(Resource.Id.imageCompartir).SetImageResource(Resource.Drawable.icono_compartir);
                    fragmentView.FindViewById<ImageView>(Resource.Id.imageCompartir).Click += delegate
                    {
                        CompartirHandler.Invoke(this, item);
                    };
                    fragmentView.FindViewById<TextView>(Resource.Id.textCompartir).Click += delegate
                    {
                        CompartirHandler.Invoke(this, item);
                    };
                    fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutCompartir).Click += delegate
                    {
                        CompartirHandler.Invoke(this, item);
                    };
                }
                if (item.PuedeAbonarse)
                {
                    // Subscribe is offered when there is no subscription or the existing one has a
                    // cancellation date.
                    if (item.Abono == null || item.Abono.CanceladoEl != null)
                    {
                        fragmentView.FindViewById<TextView>(Resource.Id.textAbonarse).SetTextColor(Color.Black);
                        fragmentView.FindViewById<ImageView>(Resource.Id.imageAbonarse).SetImageResource(Resource.Drawable.icono_abonarse);
                        fragmentView.FindViewById<ImageView>(Resource.Id.imageAbonarse).Click += delegate
                        {
                            AbonarseHandler.Invoke(this, item);
                        };
                        fragmentView.FindViewById<TextView>(Resource.Id.textAbonarse).Click += delegate
                        {
                            AbonarseHandler.Invoke(this, item);
                        };
                        fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutAbonarse).Click += delegate
                        {
                            AbonarseHandler.Invoke(this, item);
                        };
                    }
                }
                // An active subscription owned by the current user turns the button into CANCELAR,
                // wired to the unsubscribe handler. One owned by someone else leaves the button
                // unwired here.
                if (item.Abono != null && item.Abono.CanceladoEl == null)
                {
                    if (item.Abono.ClienteId.ToString() == RalsaRex.Constants.user.cliente_id)
                    {
                        fragmentView.FindViewById<ImageView>(Resource.Id.imageAbonarse).SetImageResource(Resource.Drawable.icono_abonarse_activo);
                        fragmentView.FindViewById<TextView>(Resource.Id.textAbonarse).Text = "CANCELAR";
                        fragmentView.FindViewById<ImageView>(Resource.Id.imageAbonarse).Click += delegate
                        {
                            AbonarseAbandonarHandler.Invoke(this, item);
                        };
                        fragmentView.FindViewById<TextView>(Resource.Id.textAbonarse).Click += delegate
                        {
                            AbonarseAbandonarHandler.Invoke(this, item);
                        };
                        fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutAbonarse).Click += delegate
                        {
                            AbonarseAbandonarHandler.Invoke(this, item);
                        };
                    }
                }
                // Shared tickets get the enabled share styling even when PuedeCompartir is false.
                if (item.CompartidaActiva)
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.textCompartir).SetTextColor(Color.Black);
                    fragmentView.FindViewById<ImageView>(Resource.Id.imageCompartir).SetImageResource(Resource.Drawable.icono_compartir);
                }
                // Scanned tickets always read COMPARTIR; otherwise the label comes from the
                // model's TxtCompartir, which the check below also uses.
                if (item.EsEscanedo)
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.textCompartir).Text = "COMPARTIR";
                }
                else
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.textCompartir).Text = item.TxtCompartir;
                }

                // When the model's label is ABANDONAR, the text and layout also raise the
                // leave-shared handler; the icon is not wired to it.
                if (item.TxtCompartir == "ABANDONAR")
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.textCompartir).Click += delegate
                    {
                        CompartirAbandonarHandler.Invoke(this, item);
                    };
                    fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutCompartir).Click += delegate
                    {
                        CompartirAbandonarHandler.Invoke(this, item);
                    };
                }
            }

            //Views de boleto
            reintegro = fragmentView.FindViewById<TextView>(Resource.Id.valorReintegro);
            // Text fields for date, price, order, prize, draw date, combination and the three
            // shared-participant columns.
            fecha = fragmentView.FindViewById<TextView>(Resource.Id.fechaSimulacion);
            precio = fragmentView.FindViewById<TextView>(Resource.Id.valorPrecio);
            pedido = fragmentView.FindViewById<TextView>(Resource.Id.valorPedidoId);
            premio = fragmentView.FindViewById<TextView>(Resource.Id.textPremio);
            fechaSorteo = fragmentView.FindViewById<TextView>(Resource.Id.fechaSorteo);
            combinacion = fragmentView.FindViewById<TextView>(Resource.Id.textResultado);
            nombresCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.text_nombre);
            participacionCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.text_participacion);
            premiosCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.text_premio);
            //Muestro todas las apuestas como no visibles
            layoutApuesta1.Visibility = ViewStates.Gone;
            // Every bet row starts hidden; DibujarNumero reveals only as many as the ticket has.
            layoutApuesta2.Visibility = ViewStates.Gone;
            layoutApuesta3.Visibility = ViewStates.Gone;
            layoutApuesta4.Visibility = ViewStates.Gone;
            layoutApuesta5.Visibility = ViewStates.Gone;
            layoutApuesta6.Visibility = ViewStates.Gone;
            layoutApuesta7.Visibility = ViewStates.Gone;
            layoutApuesta8.Visibility = ViewStates.Gone;
            // Invisible keeps these sections' space in the layout, unlike Gone used for the bet
            // rows.
            layoutBoleto.Visibility = ViewStates.Invisible;
            layoutPremio.Visibility = ViewStates.Invisible;
            layoutCompartido.Visibility = ViewStates.Invisible;

            //Personalizo el header del boleto
            if (jugada.JuegoId == (int)JuegoUtils.Juegos.Bonoloto)
            {
                fragmentView.FindViewById<ImageView>(Resource.Id.imageLogoJuego).SetImageResource(Resource.Drawable.logoBonoloto);
                fragmentView.FindViewById<TextView>(Resource.Id.juegoTitulo).Text = "Bonoloto";
            }
            if (jugada.JuegoId == (int)JuegoUtils.Juegos.Primitiva)
            {
                fragmentView.FindViewById<ImageView>(Resource.Id.imageLogoJuego).SetImageResource(Resource.Drawable.logoprimitiva);
                fragmentView.FindViewById<TextView>(Resource.Id.juegoTitulo).Text = "La Primitiva";
            }
            if (jugada.JuegoId == (int)JuegoUtils.Juegos.Gordo)
            {
                fragmentView.FindViewById<ImageView>(Resource.Id.imageLogoJuego).SetImageResource(Resource.Drawable.logogordo);
                fragmentView.FindViewById<TextView>(Resource.Id.juegoTitulo).Text = "El Gordo";
            }

            // Shows the bet count, for example NumApuestas 3 gives "3 APUESTA(S)".
            fragmentView.FindViewById<TextView>(Resource.Id.textApuestas).Text = jugada.NumApuestas + " APUESTA(S)";

            // Runs after all view lookups, because it writes to reintegro, precio and the bet-row
            // layouts.
            DibujarNumero();

            IniciarBarraInferior(jugada);

            //Personalizo el boleto con la fecha y  premio del sorteo
            if (jugada.EsEscanedo)
            {
                pedido.Visibility = ViewStates.Gone;
            }
            else
            {
                pedido.Text = "Pedido ID: " + jugada.PedidoId;
            }

            fecha.Text = jugada.FechaBoleto;

            // A scanned winning ticket shows its real total and the refund and result rows. Every
            // other ticket shows the simulated prize, formatted to two decimals with the current
            // culture's separator, for example 12.5 as 12.50 followed by the euro sign.
            if (jugada.EsEscanedo && jugada.Premiado)
            {
                premio.Text = string.Format("{0:0.00}", jugada.PremioTotal) + "€";
                layoutPremio.Visibility = ViewStates.Visible;
                layoutCompartido.Visibility = ViewStates.Gone;
                fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutBonoReintegro).Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.textLabelResultado).Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.textResultado).Visibility = ViewStates.Visible;
            }
            else
            {
                premio.Text = string.Format("{0:0.00}", jugada.simulaciones.Premio) + "€";
            }

            // Same rule as in the newest-ticket branch: a positive simulated prize triggers the
            // rating prompt.
            if (jugada.simulaciones.Premio > 0)
            {
                SelviRel.utils.ClienteUtilsAndroid.RateApp(Activity);
            }
            ObtenerInvitaciones();
            // invitaciones holds the list deserialized from the arguments, or the empty list from
            // OnCreate when there was no bundle.
            jugada.Invitaciones = invitaciones;
            // The shared section appears only when the ticket has more than one invitation.
            if (jugada.Invitaciones.Count > 1)
            {
                // SorteoId 0 means no draw is linked, so the prize block is dropped while the
                // shared block is shown.
                if (jugada.simulaciones.SorteoId == 0)
                {
                    layoutPremio.Visibility = ViewStates.Gone;
                }
                layoutCompartido.Visibility = ViewStates.Visible;
                string participacion = "";

                // Every accepted participant gets an equal share, for example 4 accepted gives
                // 25%, and 3 gives 33.33% with the 0.## format.
                participacion = string.Format("{0:0.##}", 100 / (double)jugada.CountInvitacionesAceptadas) + "%";
                nombresCompartidos.Text = "";
                premiosCompartidos.Text = "";
                participacionCompartidos.Text = "";
                foreach (Compartir invitado in jugada.Invitaciones)
                {
                    // Only accepted invitations are listed. The three TextViews are filled in
                    // parallel, one line per participant, so their rows line up.
                    if (invitado.Aceptada == 1)
                    {
                        // Names longer than 15 characters keep their first 15 followed by "...",
                        // for example a 20-character name shows 15 characters and the ellipsis.
                        if (invitado.NombreInvitado.Length > 15)
                        {
                            nombresCompartidos.Text += invitado.NombreInvitado.Substring(0, 15) + "..." + System.Environment.NewLine;
                        }
                        else
                        {
                            nombresCompartidos.Text += invitado.NombreInvitado + System.Environment.NewLine;
                        }
                        participacionCompartidos.Text += participacion + System.Environment.NewLine;
                        premiosCompartidos.Text += invitado.Premio + "€" + System.Environment.NewLine;
                    }

                }
                // Over ten accepted participants adds a count of the extra ones, for example 13
                // accepted appends "Y 3 invitados más" after the full list above.
                if (jugada.CountInvitacionesAceptadas > 10)
                {
                    nombresCompartidos.Text += "Y " + (jugada.CountInvitacionesAceptadas - 10) + " invitados más";
                }
            }

            //Comenurypar los datos del sorteo
            if (jugada.simulaciones.SorteoId != 0)
            {
                layoutBoleto.Visibility = ViewStates.Visible;
                // The ticket's own Fecha is preferred; FechaSorteo is used only when Fecha is
                // null.
                fechaSorteo.Text = "Sorteo " + (jugada.Fecha ?? jugada.FechaSorteo);
                ObtenerSorteo();
                // Sorteo and results are the same object, the one deserialized from the "result"
                // argument.
                Sorteo = results;



                // The result is shown only when it belongs to the same game as the ticket.
                if (Sorteo.juego_id == jugada.JuegoId)
                {
                    string combinacionResultado = "";
                    combinacion.Text = "";
                    // Joins the drawn numbers with ", " and ends with two spaces before any extra
                    // values, for example 3, 12 and 25 give "3, 12, 25  ".
                    for (int i = 0; i < Sorteo.numeros.Count; i++)
                    {
                        if (i == (Sorteo.numeros.Count - 1))
                        {
                            combinacionResultado += Sorteo.numeros[i] + "  ";
                        }
                        else
                        {
                            combinacionResultado += Sorteo.numeros[i] + ", ";
                        }
                    }

                    // The extra values depend on the result's juego_id: 1 adds R and C, 4 adds R,
                    // C and a Joker line, and 5 adds only clave after "R:".
                    if (Sorteo.juego_id == 1)
                    {
                        combinacionResultado += "R:" + Sorteo.valores_auxiliares.reintegro + "  ";
                        combinacionResultado += "C:" + Sorteo.valores_auxiliares.complementario + "";
                    }
                    if (Sorteo.juego_id == 4)
                    {
                        combinacionResultado += "R:" + Sorteo.valores_auxiliares.reintegro + "  ";
                        combinacionResultado += "C:" + Sorteo.valores_auxiliares.complementario + " ";
                        combinacionResultado += System.Environment.NewLine + "Joker: " + Sorteo.valores_auxiliares.joker;
                    }
                    if (Sorteo.juego_id == 5)
                    {
                        combinacionResultado += "R:" + Sorteo.valores_auxiliares.clave;
                    }

                    combinacion.Text = combinacionResultado;
                    layoutPremio.Visibility = ViewStates.Visible;
                    // The results link is wired only after a matching combination has been drawn.
                    fragmentView.FindViewById<TextView>(Resource.Id.textEscrutinio).Click += open_escrutinio;
                }
            }
            // An invitation ID in the arguments asks the user to accept or reject a shared ticket
            // once the view is built.
            if (invitacionJSON != "Error")
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetTitle("¿Quieres aceptar la jugada compartida?");
                alert.SetMessage("Recuerda que también compartirás los premios");
                alert.SetPositiveButton("Aceptar", async (senderAlert, args) =>
                {
                    // Replaces the shared static service before awaiting the acceptance call, then
                    // reports the boolean result in a short toast.
                    _UserService = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();
                    bool aceptada = await _UserService.AceptarInvitacionJugada(invitacionJSON, true);
                    pr.Dismiss();
                    if (aceptada)
                    {
                        Toast.MakeText(Activity, "Invitación aceptada", ToastLength.Short).Show();
                    }
                    else
                    {
                        Toast.MakeText(Activity, "Error al aceptar la invitación", ToastLength.Short).Show();
                    }
                });
                alert.SetNegativeButton("Rechazar", async (senderAlert, args) =>
                {
                    // Rejection sends false for the same invitation and closes the hosting
                    // activity after the call returns, without a progress dialog or toast.
                    await _UserService.AceptarInvitacionJugada(invitacionJSON, false);
                    Activity.Finish();
                });
                Dialog dialog = alert.Create();
                dialog.Show();
            }
            // The ticket section ends visible on every path, overriding the Invisible set before
            // drawing.
            layoutBoleto.Visibility = ViewStates.Visible;
            return fragmentView;
        }


        /// <summary>
        /// Reveals bet rows 1 to NumApuestas, capped at eight, and fills each with its numbers
        /// joined by wide spacing. NumApuestas 3 shows rows 1 to 3 from Apuestas[0] to Apuestas[2],
        /// so Apuestas must have at least that many entries. It then writes the refund line for the
        /// game and the price.
        /// </summary>
        private void DibujarNumero()
        {
            if (jugada.NumApuestas >= 1)
            {
                layoutApuesta1.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.textApuesta1).Text = string.Join("      ", jugada.Apuestas[0].numeros);
            }
            if (jugada.NumApuestas >= 2)
            {
                layoutApuesta2.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.textApuesta2).Text = string.Join("      ", jugada.Apuestas[1].numeros);
            }
            if (jugada.NumApuestas >= 3)
            {
                layoutApuesta3.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.textApuesta3).Text = string.Join("      ", jugada.Apuestas[2].numeros);
            }
            if (jugada.NumApuestas >= 4)
            {
                layoutApuesta4.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.textApuesta4).Text = string.Join("      ", jugada.Apuestas[3].numeros);
            }

            if (jugada.NumApuestas >= 5)
            {
                layoutApuesta5.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.textApuesta5).Text = string.Join("      ", jugada.Apuestas[4].numeros);
            }
            if (jugada.NumApuestas >= 6)
            {
                layoutApuesta6.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.textApuesta6).Text = string.Join("      ", jugada.Apuestas[5].numeros);
            }
            if (jugada.NumApuestas >= 7)
            {
                layoutApuesta7.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.textApuesta7).Text = string.Join("      ", jugada.Apuestas[6].numeros);
            }
            if (jugada.NumApuestas >= 8)
            {
                layoutApuesta8.Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.textApuesta8).Text = string.Join("      ", jugada.Apuestas[7].numeros);
            }

            // A null refund means the ticket is not validated yet, so an asterisk and a note stand
            // in for the value.
            if (jugada.JuegoId == (int)JuegoUtils.Juegos.Bonoloto)
            {
                if (jugada.valores_jugada.Reintegro == null)
                {
                    reintegro.Text = "REINTEGRO: *";
                    reintegro.Text += System.Environment.NewLine + "* En cuanto validemos tu jugada te notificamos el reintegro";
                }
                else
                {
                    reintegro.Text = "REINTEGRO: " + jugada.valores_jugada.Reintegro;
                }
            }

            // Adds the Joker line. A non-null Joker shows its value, or an asterisk before
            // validation, and a null Joker shows NO.
            if (jugada.JuegoId == (int)JuegoUtils.Juegos.Primitiva)
            {
                if (jugada.valores_jugada.Reintegro == null)
                {
                    reintegro.Text = "REINTEGRO: *";
                    if (jugada.valores_jugada.Joker != null)
                    {
                        reintegro.Text += System.Environment.NewLine + "JOKER: *";
                        reintegro.Text += System.Environment.NewLine + "* En cuanto validemos tu jugada te notificamos el reintegro y el Joker";
                    }
                    else
                    {
                        reintegro.Text += System.Environment.NewLine + "JOKER: NO";
                        reintegro.Text += System.Environment.NewLine + "* En cuanto validemos tu jugada te notificamos el reintegro";
                    }
                }
                else
                {
                    reintegro.Text = "REINTEGRO: " + jugada.valores_jugada.Reintegro;
                    if (jugada.valores_jugada.Joker != null)
                    {
                        reintegro.Text += System.Environment.NewLine + "JOKER: " + jugada.valores_jugada.Joker; ;
                    }
                    else
                    {
                        reintegro.Text += System.Environment.NewLine + "JOKER: NO";
                    }
                }
            }

            // Game id 5 shows the clave value as the refund line instead of a separate REINTEGRO
            // value.
            if (jugada.JuegoId == 5)
            {
                reintegro.Text = "Nº CLAVE: " + jugada.valores_jugada.Clave + " (REINTEGRO)";
            }
            // Price uses the same two-decimal format as the prize, for example 1 as 1.00 followed
            // by the euro sign.
            precio.Text = "Precio: " + string.Format("{0:0.00}", jugada.Precio) + "€";
        }
        /// <summary>
        /// The four games listed get a greyed, unwired repeat button. Every other game gets the
        /// normal styling and a click that opens RepetirFragment for jugada on the activity's
        /// FragmentManager, not the support one.
        /// </summary>
        private void RepetirJuego()
        {
            if (jugada.JuegoId == (int)JuegoUtils.Juegos.ElMillon
                || jugada.JuegoId == (int)JuegoUtils.Juegos.Navidad
                || jugada.JuegoId == (int)JuegoUtils.Juegos.Nacional
                || jugada.JuegoId == (int)JuegoUtils.Juegos.ONCE_Lotería)
            {
                fragmentView.FindViewById<TextView>(Resource.Id.textRepetir).SetTextColor(Color.Rgb(155, 155, 155));
                fragmentView.FindViewById<ImageView>(Resource.Id.imageRepetir).SetImageResource(Resource.Drawable.icono_repetir_off);
            }
            else
            {
                fragmentView.FindViewById<TextView>(Resource.Id.textRepetir).SetTextColor(Color.Black);
                fragmentView.FindViewById<ImageView>(Resource.Id.imageRepetir).SetImageResource(Resource.Drawable.icono_repetir);
                fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutRepetir).Click += delegate
                {
                    RepetirFragment frag = new RepetirFragment(jugada);
                    frag.Show(Activity.FragmentManager, "");
                };
            }
        }
        /// <summary>
        /// Opens the results screen matching the ticket's game and passes the linked draw ID as the
        /// sorteoID extra. Games other than the three listed keep the empty Intent created first.
        /// </summary>
        public void open_escrutinio(System.Object sender, EventArgs e)
        {
            var intentEscrutinio = new Intent();
            switch (jugada.JuegoId)
            {
                case (int)JuegoUtils.Juegos.Bonoloto:
                    intentEscrutinio = new Intent(Activity, typeof(ResultsBonoloto));
                    break;
                case (int)JuegoUtils.Juegos.Primitiva:
                    intentEscrutinio = new Intent(Activity, typeof(ResultsPrimitiva));
                    break;
                case (int)JuegoUtils.Juegos.Gordo:
                    intentEscrutinio = new Intent(Activity, typeof(ResultsElGordo));
                    break;
            }
            intentEscrutinio.PutExtra("sorteoID", jugada.simulaciones.SorteoId.ToString()); StartActivity(intentEscrutinio);
        }
    }
}
