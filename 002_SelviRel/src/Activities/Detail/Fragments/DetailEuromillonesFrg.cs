/*
 * Builds the detail screen for one lottery ticket in an Android support fragment. OnCreate creates
 * the shared services and empty collections. OnCreateView then reads the fragment arguments, picks
 * the ticket from one of three sources and fills the bet rows, price, prize, shared-play table and
 * draw combination. It also wires the bottom bar buttons to four handler properties that open
 * confirmation dialogs and call the user service. The field jugada is shared state: DibujarNumero,
 * RepetirJuego and the local IniciarBarraInferior all read it and fragmentView, so both must be
 * assigned before those helpers run.
 */
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SelviRel.Adapters;
using Fragment = Android.Support.V4.App.Fragment;
using AlertDialog = Android.App.AlertDialog;
using Environment = System.Environment;

namespace SelviRel.Activities.Detail.Fragments
{
    public class DetailEuromillonesFrg : Fragment
    {
        /// <summary>
        /// Static, so every instance of this fragment shares the two services, and each OnCreate
        /// replaces them for all instances.
        /// </summary>
        static IUsuarioService _UserService;
        static IJuegosService _GameService;

        /// <summary>
        /// The ticket on screen. It is assigned once in OnCreateView before any drawing helper
        /// runs, and the click delegates created later keep reading it.
        /// </summary>
        Boletos jugada;
        /// <summary>
        /// Receives the result of ObtenerBoletoId; OnCreateView copies it into jugada when the
        /// ticket is looked up by draw id.
        /// </summary>
        Boletos boleto;
        /// <summary>
        /// Starts as an empty list in OnCreate and is replaced by the "invitaciones" argument;
        /// OnCreateView later assigns it to jugada.Invitaciones.
        /// </summary>
        List<Compartir> invitaciones;
        List<Boletos> listBoletos;
        /// <summary>
        /// Draw results deserialized from the "result" argument. The combination is built from it
        /// only when its juego_id equals the ticket's JuegoId.
        /// </summary>
        Resultados results;
        Resultados sorteo;
        public ListView listView;
        EscrutinioAdapter escrutinioAdapter;

        /// <summary>
        /// One row per bet. DibujarNumero makes rows 1 to 5 visible according to NumApuestas; rows
        /// beyond the bet count stay invisible.
        /// </summary>
        LinearLayout layoutApuesta1;
        LinearLayout layoutApuesta2;
        LinearLayout layoutApuesta3;
        LinearLayout layoutApuesta4;
        LinearLayout layoutApuesta5;
        /// <summary>
        /// Prize block. OnCreateView shows it for scanned prize-winning tickets and for matching
        /// draw results, and hides it for shared plays whose SorteoId is 0.
        /// </summary>
        LinearLayout layoutPremio;
        LinearLayout layoutBoleto;

        /// <summary>
        /// Shared-play block, made visible only when the ticket has more than one invitation.
        /// </summary>
        LinearLayout layoutCompartido;

        TextView reintegro;
        TextView fecha;
        TextView precio;
        TextView pedido;
        TextView premio;
        TextView fechaSorteo;
        TextView combinacion;

        /// <summary>
        /// These three views are filled in step, one line per accepted invitation, so the name,
        /// percentage and prize on the same line belong to the same guest.
        /// </summary>
        TextView nombresCompartidos;
        TextView participacionCompartidos;
        TextView premiosCompartidos;

        /// <summary>
        /// The four handlers are reset and assigned in OnCreateView. The bottom bar delegates call
        /// Invoke on them at click time, so each must be non-null when its button is tapped.
        /// </summary>
        public EventHandler<Boletos> CompartirHandler { get; set; }
        public EventHandler<Boletos> AbonarseHandler { get; set; }
        public EventHandler<Boletos> CompartirAbandonarHandler { get; set; }
        public EventHandler<Boletos> AbonarseAbandonarHandler { get; set; }

        /// <summary>
        /// Replaced with a fresh UsuarioService each time a subscribe, unsubscribe or leave dialog
        /// is confirmed.
        /// </summary>
        UsuarioService _service;

        /// <summary>
        /// The three argument strings hold "Error" when their key is missing from the arguments;
        /// OnCreateView compares against that text to choose its branches.
        /// </summary>
        private string sorteoID;
        private string jugadaJSON;
        private string invitacionJSON;
        /// <summary>
        /// Returns a fragment with no Arguments attached.
        /// </summary>
        public static DetailEuromillonesFrg newInstance()
        {
            DetailEuromillonesFrg fragment = new DetailEuromillonesFrg();
            return fragment;
        }

        /// <summary>
        /// Runs before OnCreateView, so the services, the empty invitation list and a non-null
        /// results object exist when the view is built.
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

        /// <summary>
        /// The fetch runs off the UI thread and is waited for, so boleto holds the ticket when
        /// this returns.
        /// </summary>
        public void ObtenerBoletoId(string sorteoId)
        {
            // Passes false for both flags, whereas the share handler passes true for the first
            // one.
            boleto = Task.Run(() => _UserService.ObtenerBoletoPorID(sorteoId, false, false)).Result;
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

        public View fragmentView;
        /// <summary>
        /// Everything happens in one pass on the UI thread. It reads the arguments, finds views,
        /// assigns handlers, hides all sections, chooses the ticket, fills the sections and may
        /// finally show the invitation dialog.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            fragmentView = inflater.Inflate(Resource.Layout.DetailEuromillonesFrg, container, false);

            GASConnect.GetGASInstance().Track_App_Page("Detalle Euromillones");

            // The keys sorteoID, jugada and invitacionID fall back to "Error". The keys
            // invitaciones and result go straight to the JSON deserializer.
            Bundle MyBundle = this.Arguments;
            if (MyBundle != null)
            {
                sorteoID = MyBundle.GetString("sorteoID") == null ? "Error" : MyBundle.GetString("sorteoID");
                jugadaJSON = MyBundle.GetString("jugada") == null ? "Error" : MyBundle.GetString("jugada");
                invitacionJSON = MyBundle.GetString("invitacionID") == null ? "Error" : MyBundle.GetString("invitacionID");
                invitaciones = JsonConvert.DeserializeObject<List<Compartir>>(MyBundle.GetString("invitaciones"));
                results = JsonConvert.DeserializeObject<Resultados>(MyBundle.GetString("result"));
            }

            layoutApuesta1 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutapuesta1);
            layoutApuesta2 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutapuesta2);
            layoutApuesta3 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutapuesta3);
            layoutApuesta4 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutapuesta4);
            layoutApuesta5 = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutapuesta5);
            layoutBoleto = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutBoleto);
            layoutPremio = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutValoresPedido);
            layoutCompartido = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutValoresCompartido);

            var elmillon = fragmentView.FindViewById<TextView>(Resource.Id.txtElMillon);
            var numbermill = fragmentView.FindViewById<TextView>(Resource.Id.txtNumMillon);

            // Setting each handler to null before the += below means a recreated view starts with
            // a single subscriber, so dialogs do not stack up across calls.
            CompartirHandler = null;
            CompartirAbandonarHandler = null;
            AbonarseHandler = null;

            AbonarseAbandonarHandler = null;

            // Fetches a fresh copy of the ticket with the first flag true. The second flag is true
            // when Compartida is null and false otherwise. It then sends a plain-text ActionSend
            // intent built from the client name, the game name and the ticket's Link. Only the
            // intent launch is inside the try, so a failing launch shows the "Error al compartir"
            // toast.
            CompartirHandler += async (object sender, Boletos e) => {
                Boletos item;
                if (e.Compartida == null)
                {
                    item = await _UserService.ObtenerBoletoPorID(e.Id.ToString(), true, true);
                }
                else
                {
                    item = await _UserService.ObtenerBoletoPorID(e.Id.ToString(), true, false);
                }
                try
                {
                    Intent sendIntent = new Intent();
                    sendIntent.SetAction(Intent.ActionSend);
                    sendIntent.PutExtra(Intent.ExtraText, "Tu amigo " + Constants.cliente.nombre + " quiere compartir su jugada de " + JuegoUtils.ObtenerNombreSorteo(item.JuegoId, false) + " y sus premios. Puedes aceptar aquí: " + item.Link);
                    sendIntent.SetType("text/plain");
                    StartActivity(sendIntent);
                }
                catch (System.Exception)
                {
                    Toast.MakeText(Activity, "Error al compartir", ToastLength.Long).Show();
                } 
            };

            // Asks for confirmation first. On Aceptar it shows a non-cancelable progress dialog,
            // awaits AbonarseJugada with the ticket id, reports the outcome in a toast and
            // dismisses the progress. Cancelar only closes the dialog.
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
                    bool abonoCorrecto = await _service.AbonarseJugada(e.Id);
                    if (abonoCorrecto)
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

            // Uses = instead of +=, which has the same effect because the property was cleared
            // just above. It reads e.Abono.Id, and IniciarBarraInferior attaches this handler only
            // when Abono is non-null.
            AbonarseAbandonarHandler = (object sender, Boletos e) =>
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
                    bool desabonoCorrecto = await _service.DesabonarseJugada(e.Abono.Id);
                    if (desabonoCorrecto)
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

                });

                Dialog dialog = alert.Create();
                dialog.Show();
            };

            // Finds the current user's own invitation by comparing each InvitadoId, as a string,
            // with Constants.user.cliente_id. For example, InvitadoId 42 matches cliente_id "42".
            // The first match is used; if none matches, invitacionId stays -1 and that value is
            // passed to EliminarInvitacionJugada.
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
                    int invitacionId = -1;
                    foreach (var item in e.Invitaciones)
                    {
                        if (item.InvitadoId.ToString() == Constants.user.cliente_id)
                        {
                            invitacionId = item.Id;
                            break;
                        }
                    }
                    bool invitacionOK = await _service.EliminarInvitacionJugada(invitacionId);
                    if (invitacionOK)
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

                });

                Dialog dialog = alert.Create();
                dialog.Show();
            };

            // A local function, so it captures fragmentView and the handler properties. It adds
            // click delegates to the repeat, share and subscribe items of the bottom bar according
            // to the ticket's flags.
            void IniciarBarraInferior(Boletos item)
            {
                // Set up the repeat button first. The share and leave buttons below attach their
                // click delegates to their own ll_compartir view.
                RepetirJuego();

                //Compartir
                if (item.PuedeCompartir)
                {
                    // The icon, the label and the enclosing row all call the same handler, so a
                    // tap anywhere on the share item starts sharing.
                    fragmentView.FindViewById<ImageView>(Resource.Id.btnBitmapCompartir).SetImageResource(Resource.Drawable.boton_compartir);
                    fragmentView.FindViewById<ImageView>(Resource.Id.btnBitmapCompartir).Click +=
                        delegate {
                            CompartirHandler.Invoke(this, item);

                        };
                    fragmentView.FindViewById<TextView>(Resource.Id.txtNameCompartir).Click +=
                        delegate {
                            CompartirHandler.Invoke(this, item);

                        };
                    fragmentView.FindViewById<LinearLayout>(Resource.Id.ll_compartir).Click +=
                      delegate {
                          CompartirHandler.Invoke(this, item);
                      };
                }

                //Abonarse
                if (item.PuedeAbonarse)
                {
                    // The subscribe action is offered when there is no subscription or the
                    // existing one has a cancellation time in CanceladoEl.
                    if (item.Abono == null || item.Abono.CanceladoEl != null)
                    {
                        fragmentView.FindViewById<TextView>(Resource.Id.txtNameAbonar).SetTextColor(Android.Graphics.Color.Black);
                        fragmentView.FindViewById<ImageView>(Resource.Id.btnBitmapAbonar).SetImageResource(Resource.Drawable.boton_abonar);
                        fragmentView.FindViewById<ImageView>(Resource.Id.btnBitmapAbonar).Click +=
                            delegate {
                                AbonarseHandler.Invoke(this, item);

                            };
                        fragmentView.FindViewById<TextView>(Resource.Id.txtNameAbonar).Click +=
                            delegate {
                                AbonarseHandler.Invoke(this, item);

                            };
                        fragmentView.FindViewById<LinearLayout>(Resource.Id.itemAbonarBoton).Click +=
                          delegate {
                              AbonarseHandler.Invoke(this, item);
                          };
                    }
                }
                //Abandonar Abono
                if (item.Abono != null)
                {
                    // An active subscription owned by the current user turns the same button into
                    // CANCELAR with the subscribed icon. This branch needs CanceladoEl to be null,
                    // while the one above needs Abono null or CanceladoEl set, so at most one of
                    // the two attaches delegates.
                    if (item.Abono.ClienteId.ToString() == Constants.user.cliente_id && item.Abono.CanceladoEl == null)
                    {
                        fragmentView.FindViewById<ImageView>(Resource.Id.btnBitmapAbonar).SetImageResource(Resource.Drawable.boton_abonado);
                        fragmentView.FindViewById<TextView>(Resource.Id.txtNameAbonar).Text = "CANCELAR";
                        fragmentView.FindViewById<ImageView>(Resource.Id.btnBitmapAbonar).Click +=
                            delegate {
                                AbonarseAbandonarHandler.Invoke(this, item);
                            };
                        fragmentView.FindViewById<TextView>(Resource.Id.txtNameAbonar).Click +=
                            delegate {
                                AbonarseAbandonarHandler.Invoke(this, item);

                            };
                        fragmentView.FindViewById<LinearLayout>(Resource.Id.itemAbonarBoton).Click +=
                          delegate {
                              AbonarseAbandonarHandler.Invoke(this, item);
                          };
                    }
                }
                //Abandonar Compartida
                if (item.CompartidaActiva)
                {
                    // CompartidaActiva only restyles the share item; it adds no click behaviour.
                    fragmentView.FindViewById<TextView>(Resource.Id.txtNameCompartir).SetTextColor(Android.Graphics.Color.Black);
                    fragmentView.FindViewById<ImageView>(Resource.Id.btnBitmapCompartir).SetImageResource(Resource.Drawable.boton_compartir);
                }
                // Scanned tickets always read COMPARTIR; for others the label text comes from the
                // ticket's TxtCompartir.
                if (item.EsEscanedo)
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.txtNameCompartir).Text = "COMPARTIR";
                }
                else
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.txtNameCompartir).Text = item.TxtCompartir;
                }
                // The leave handler is chosen by the exact label text "ABANDONAR" and is attached
                // to the label and the row, but not the icon.
                if (item.TxtCompartir == "ABANDONAR")
                {
                    fragmentView.FindViewById<TextView>(Resource.Id.txtNameCompartir).Click +=
                        delegate {
                            CompartirAbandonarHandler.Invoke(this, item);
                        };
                    fragmentView.FindViewById<LinearLayout>(Resource.Id.ll_compartir).Click +=
                      delegate {
                          CompartirAbandonarHandler.Invoke(this, item);
                      };
                }
            }


            reintegro = fragmentView.FindViewById<TextView>(Resource.Id.txtReintegro);
            fecha = fragmentView.FindViewById<TextView>(Resource.Id.txtFechaValor);
            precio = fragmentView.FindViewById<TextView>(Resource.Id.txtPrecioValor);
            pedido = fragmentView.FindViewById<TextView>(Resource.Id.txtPedidoValor);
            premio = fragmentView.FindViewById<TextView>(Resource.Id.txtPremioValor);
            fechaSorteo = fragmentView.FindViewById<TextView>(Resource.Id.txtFechaSorteoValor);
            combinacion = fragmentView.FindViewById<TextView>(Resource.Id.txtCombinacionValor);

            nombresCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.txtListaJugadores);
            participacionCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.txtListaParticipacion);
            premiosCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.txtListaPremio);

            // Every section starts invisible, and the branches below reveal only those that apply
            // to this ticket.
            layoutApuesta1.Visibility = ViewStates.Invisible;
            layoutApuesta2.Visibility = ViewStates.Invisible;
            layoutApuesta3.Visibility = ViewStates.Invisible;
            layoutApuesta4.Visibility = ViewStates.Invisible;
            layoutApuesta5.Visibility = ViewStates.Invisible;
            layoutBoleto.Visibility = ViewStates.Invisible;
            layoutPremio.Visibility = ViewStates.Invisible;
            layoutCompartido.Visibility = ViewStates.Invisible;


            // There are three sources in order: the serialized ticket in the "jugada" argument, a
            // lookup by draw id, or the most recently created ticket from the full list.
            if (jugadaJSON != "Error")
            {
                jugada = JSON.DeserializeBoletoJSON(jugadaJSON);
            }
            else
            {
                if (sorteoID != "Error")
                {
                    ProgressDialog pr = new ProgressDialog(Activity);
                    pr.SetMessage("Obteniendo boleto");
                    pr.SetCancelable(false);
                    pr.Show();
                    // ObtenerBoletoId waits for its fetch, so boleto already holds the result when
                    // it is copied into jugada.
                    ObtenerBoletoId(sorteoID);
                    jugada = this.boleto;
                    pr.Dismiss();
                }
                else
                {
                    ProgressDialog pr = new ProgressDialog(Activity);
                    pr.SetMessage("Obteniendo boleto");
                    pr.SetCancelable(false);
                    pr.Show();
                    ObtenerListaBoletos();
                    List<Boletos> obj_boletos = this.listBoletos;

                    // The fixed early starting date ensures that any real creation time is later.
                    // Because the comparison is strict, the first of several equal times wins. For
                    // example, with three tickets where the second is newest, pos ends at 1. An
                    // empty list skips the loop, and indexing obj_boletos[0] then throws.
                    DateTime latest = DateTime.ParseExact("1700-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    int pos = 0;
                    for (var i = 0; i < obj_boletos.Count; i++)
                    {

                        // Creado_el must match "yyyy-MM-dd HH:mm:ss" exactly under the invariant
                        // culture, or ParseExact throws a FormatException.
                        var date = DateTime.ParseExact(obj_boletos[i].Creado_el, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        if (date > latest)
                        {
                            latest = date;
                            pos = i;
                        }
                    }
                    jugada = obj_boletos[pos];
                    pr.Dismiss();

                    // A positive simulated prize on the newest ticket triggers the rate-app
                    // prompt.
                    if (jugada.simulaciones.Premio > 0)
                    {
                        ClienteUtilsAndroid.RateApp(Activity);
                    }
                }
            }

        fragmentView.FindViewById<ImageView>(Resource.Id.imgJuego).SetImageResource(Resource.Drawable.btn_jugar_euromillon);

            fragmentView.FindViewById<TextView>(Resource.Id.txtTipoJuego).Text = "Euromillones";
            // Shows the bet count, for example 3 becomes "3 APUESTA(S)".
            fragmentView.FindViewById<TextView>(Resource.Id.txtVerApuestas).Text = this.jugada.NumApuestas.ToString() + " APUESTA(S)";

            // Two decimals in the current culture's format, so 2.5 becomes "Precio: 2.50€", or
            // uses a comma where the culture does.
            precio.Text = "Precio: " + string.Format("{0:0.00}", jugada.Precio) + "€";
            // Scanned tickets show an empty order line; the others show their PedidoId.
            if (jugada.EsEscanedo)
            {
                pedido.Text = "";
            }
            else
            {
                pedido.Text = "Pedido ID: " + this.jugada.PedidoId.ToString();
            }

            // Both calls depend on jugada and fragmentView being set above. IniciarBarraInferior
            // also relies on the handlers assigned earlier.
            DibujarNumero();
            IniciarBarraInferior(jugada);

            // For scanned tickets the values from millon are shown first, and LluviaMillones
            // replaces them when present. The millon field must be non-null on this path.
            if(jugada.EsEscanedo)
            {
                elmillon.Text = jugada.millon.fecha;
                numbermill.Text = jugada.millon.numero;
                if(jugada.LluviaMillones != null)
                {
                    elmillon.Text = jugada.LluviaMillones.fecha;
                    numbermill.Text = jugada.LluviaMillones.numero;
                }
            }

            // For validated tickets, both global lists are searched by ticket id. Later matches
            // overwrite earlier ones, so a LluviaMillones match replaces a listaElMillon match.
            // The second loop expects listaLluviaMillones to be set whenever listaElMillon is.
            if(jugada.Validada == 1)
            {
                if (Constants.listaElMillon != null)
                {
                    for (int i = 0; i < Constants.listaElMillon.Count; i++)
                    {

                        if (Constants.listaElMillon[i].id == jugada.Id)
                        {
                            elmillon.Text = Constants.listaElMillon[i].fecha;
                            numbermill.Text = Constants.listaElMillon[i].numero;
                        }
                    }
                    for (int i = 0; i < Constants.listaLluviaMillones.Count; i++)
                    {
                        if (Constants.listaLluviaMillones[i].id == jugada.Id)
                        {
                            elmillon.Text = Constants.listaLluviaMillones[i].fecha;
                            numbermill.Text = Constants.listaLluviaMillones[i].numero;
                        }
                    }

                    // When the ticket has a master play, the El Millón entry of that master play
                    // is what stays on screen.
                    if(jugada.jugada_maestra_id != null)
                    {
                        for (int i = 0; i < Constants.listaElMillon.Count; i++)
                        {
                            // The ids are compared through ToString, so they match by their text,
                            // and the last matching entry stays on screen.
                            if (Constants.listaElMillon[i].id.ToString() != jugada.jugada_maestra_id.ToString())
                                continue;
                            elmillon.Text = Constants.listaElMillon[i].fecha;
                            numbermill.Text = Constants.listaElMillon[i].numero;
                        }
                    }
                }
            }

            // The ticket's own date text is shown as is, with no parsing.
            fecha.Text = jugada.FechaBoleto;

            // A scanned prize-winning ticket shows its real PremioTotal, hides the shared block
            // and reveals the elmillon rows. Any other ticket shows the simulated prize, and this
            // step leaves layoutPremio's visibility untouched.
            if (jugada.EsEscanedo && jugada.Premiado)
            {
                premio.Text = string.Format("{0:0.00}", jugada.PremioTotal) + "€";
                layoutPremio.Visibility = ViewStates.Visible;
                layoutCompartido.Visibility = ViewStates.Gone;
                fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutValoresElMillon).Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txtNameElMillon).Visibility = ViewStates.Visible;
                fragmentView.FindViewById<TextView>(Resource.Id.txtCombinacionValor).Visibility = ViewStates.Visible;
            }
            else
            {
                premio.Text = string.Format("{0:0.00}", jugada.simulaciones.Premio) + "€";
            }

            // The rate-app prompt runs for every ticket whose simulated prize is above zero,
            // whichever source it came from.
            if(jugada.simulaciones.Premio > 0)
            {
                ClienteUtilsAndroid.RateApp(Activity);
            }

            ObtenerInvitaciones();
            jugada.Invitaciones = invitaciones;
            // The shared table appears only with two or more invitations. When there is no draw
            // (SorteoId 0), the prize block is hidden in its favour.
            if (jugada.Invitaciones.Count > 1)
            {
                if (jugada.simulaciones.SorteoId == 0)
                {
                    layoutPremio.Visibility = ViewStates.Gone;
                }
                layoutCompartido.Visibility = ViewStates.Visible;

                string participacion = "";
                // Each accepted guest gets an equal share, formatted with up to two decimals: 3
                // accepted gives "33.33%" and 4 gives "25%". The division is done in double, so a
                // count of zero does not throw.
                participacion = string.Format("{0:0.##}", 100d / jugada.CountInvitacionesAceptadas) + "%";
                nombresCompartidos.Text = "";
                premiosCompartidos.Text = "";
                participacionCompartidos.Text = "";

                // Only invitations with Aceptada equal to 1 are listed. Names longer than 15
                // characters are cut to their first 15 plus "...", so a 17-character name keeps 15
                // characters and gains three dots.
                foreach (var item in jugada.Invitaciones)
                {
                    if (item.Aceptada == 1)
                    {
                        if (item.NombreInvitado.Length > 15)
                        {
                            nombresCompartidos.Text += item.NombreInvitado.Substring(0, 15) + "..." + Environment.NewLine;
                        }
                        else
                        {
                            nombresCompartidos.Text += item.NombreInvitado + Environment.NewLine;
                        }

                        participacionCompartidos.Text += participacion + Environment.NewLine;
                        premiosCompartidos.Text += item.Premio + "€" + Environment.NewLine;
                    }
                }

                // Beyond 10 accepted guests, a closing line gives the remainder, for example 13
                // accepted adds "Y 3 invitados más".
                if (jugada.CountInvitacionesAceptadas > 10)
                {
                    nombresCompartidos.Text += "Y " + (jugada.CountInvitacionesAceptadas - 10) + " invitados más";
                }
            }

            // A non-zero SorteoId means the ticket belongs to a draw, so the draw date and, when
            // the results match, the winning combination are shown.
            if (jugada.simulaciones.SorteoId != 0)
            {
                layoutBoleto.Visibility = ViewStates.Visible;
                fechaSorteo.Text = "Sorteo " + jugada.Fecha;
                ObtenerSorteo();

                // The results come from the "result" argument read in OnCreateView, or the empty
                // object from OnCreate when there were no arguments.
                Resultados res = this.results;

                if (res.juego_id == jugada.JuegoId)
                {

                    string text = "";
                    combinacion.Text = "";

                    // Every number but the last is padded to two digits and followed by one space.
                    // The last is left unpadded and followed by two spaces. For example, 3, 17,
                    // 25, 40, 9 becomes "03 17 25 40 9  ".
                    for (int i3 = 0; i3 < res.numeros.Count; i3++)
                    {
                        if (i3 == res.numeros.Count - 1)
                        {
                            text = text + res.numeros[i3] + "  ";
                        }
                        else
                        {
                            text = text + res.numeros[i3].PadLeft(2, '0') + " ";
                        }
                    }


                    // The suffix depends on juego_id: 1 adds R and C, 4 adds R, C and a Joker
                    // line, 5 adds the clave after R, and any other id adds nothing.
                    if (res.juego_id == 1)
                    {
                        text = text + "R:" + res.valores_auxiliares.reintegro + "  ";
                        text = text + "C:" + res.valores_auxiliares.complementario + "";
                    }
                    else if (res.juego_id == 3)
                    {

                        // The two star values are padded to two digits. With stars 2 and 11 the
                        // example above becomes "03 17 25 40 9   ★ 02 ★ 11".
                        text = text + " ★ " + res.valores_auxiliares.estrella_1.PadLeft(2, '0') + " ★ " + res.valores_auxiliares.estrella_2.PadLeft(2, '0');
                    }
                    else if (res.juego_id == 4)
                    {
                        text = text + "R:" + res.valores_auxiliares.reintegro + "  ";
                        text = text + "C:" + res.valores_auxiliares.complementario + " ";
                        text = text + System.Environment.NewLine + "Joker: " + res.valores_auxiliares.joker + "";
                    }
                    else if (res.juego_id == 5)
                    {
                        text = text + "R:" + res.valores_auxiliares.clave + "";
                    }

                    combinacion.Text = text;
                    layoutPremio.Visibility = ViewStates.Visible;

                    // The scrutiny link is wired only when the results match the ticket, so it
                    // opens the draw that the combination belongs to.
                    fragmentView.FindViewById<TextView>(Resource.Id.txtEscrutinio).Click += open_escrutinio;
                }
            }

            // Shown only when the arguments carried an invitation id. Aceptar calls
            // AceptarInvitacionJugada with true and reports the outcome in a toast. Rechazar calls
            // it with false and then closes the hosting activity, whatever the call returned.
            if (invitacionJSON != "Error")
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetTitle("¿Quieres aceptar la jugada compartida?");
                alert.SetMessage("Recuerda que también compartirás los premios");
                alert.SetPositiveButton("Aceptar", async (senderAlert, args) =>
                {
                    // Replaces the static service, so every instance of this fragment uses this
                    // new instance from now on.
                    _UserService = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();
                    var aceptada = await _UserService.AceptarInvitacionJugada(invitacionJSON, true);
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
                    await _UserService.AceptarInvitacionJugada(invitacionJSON, false);
                    Activity.Finish();
                });

                Dialog dialog = alert.Create();
                dialog.Show();
            }

            // The ticket block ends up visible in every case, after the draw branch above.
            layoutBoleto.Visibility = ViewStates.Visible;

            return fragmentView;

        }

        /// <summary>
        /// Fills up to five bet rows, one for each bet up to NumApuestas. Each row lists the
        /// numbers one per line, then a "+" line, then the stars one per line. For example, numbers
        /// 5 and 12 with stars 3 and 8 give "5", "12", "+", "3", "8" on separate lines. Apuestas
        /// must hold at least as many entries as the rows drawn, capped at five.
        /// </summary>
        void DibujarNumero()
        {
            if (jugada.NumApuestas >= 1)
            {
                this.layoutApuesta1.Visibility = ViewStates.Visible;

                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta1).Text = String.Join(Environment.NewLine, jugada.Apuestas[0].numeros.ToArray());

                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta1).Text += Environment.NewLine + "+";
                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta1).Text += Environment.NewLine + String.Join(Environment.NewLine, jugada.Apuestas[0].valores_auxiliares.estrellas.ToArray());
            }

            if (jugada.NumApuestas >= 2)
            {
                this.layoutApuesta2.Visibility = ViewStates.Visible;

                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta2).Text = String.Join(Environment.NewLine, jugada.Apuestas[1].numeros.ToArray());

                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta2).Text += Environment.NewLine + "+";
                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta2).Text += Environment.NewLine + String.Join(Environment.NewLine, jugada.Apuestas[1].valores_auxiliares.estrellas.ToArray());
            }
            if (jugada.NumApuestas >= 3)
            {
                this.layoutApuesta3.Visibility = ViewStates.Visible;

                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta3).Text = String.Join(Environment.NewLine, jugada.Apuestas[2].numeros.ToArray());

                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta3).Text += Environment.NewLine + "+";
                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta3).Text += Environment.NewLine + String.Join(Environment.NewLine, jugada.Apuestas[2].valores_auxiliares.estrellas.ToArray());
            }
            if (jugada.NumApuestas >= 4)
            {
                this.layoutApuesta4.Visibility = ViewStates.Visible;

                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta4).Text = String.Join(Environment.NewLine, jugada.Apuestas[3].numeros.ToArray());

                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta4).Text += Environment.NewLine + "+";
                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta4).Text += Environment.NewLine + String.Join(Environment.NewLine, jugada.Apuestas[3].valores_auxiliares.estrellas.ToArray());
            }
            if (jugada.NumApuestas >= 5)
            {
                this.layoutApuesta5.Visibility = ViewStates.Visible;

                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta5).Text = String.Join(Environment.NewLine, jugada.Apuestas[4].numeros.ToArray());

                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta5).Text += Environment.NewLine + "+";
                fragmentView.FindViewById<TextView>(Resource.Id.textapuesta5).Text += Environment.NewLine + String.Join(Environment.NewLine, jugada.Apuestas[4].valores_auxiliares.estrellas.ToArray());
            }
        }

        /// <summary>
        /// For JuegoId 6, 7, 8 and 11 the repeat item is greyed out and gets no click. Every other
        /// game gets a black label, and its label, icon and row each open a RepetirFragment for
        /// jugada on the platform FragmentManager of the activity.
        /// </summary>
        void RepetirJuego()
        {
            if (jugada.JuegoId == 6 ||
                jugada.JuegoId == 7 ||
                jugada.JuegoId == 8 ||
                jugada.JuegoId == 11)
            {
                fragmentView.FindViewById<TextView>(Resource.Id.txtNameRepetir).SetTextColor(Android.Graphics.Color.Rgb(155, 155, 155));
                fragmentView.FindViewById<ImageView>(Resource.Id.btnBitmapRepetir).SetImageResource(Resource.Drawable.calendario_invisible);
            }
            else
            {
                fragmentView.FindViewById<TextView>(Resource.Id.txtNameRepetir).SetTextColor(Android.Graphics.Color.Black);
                fragmentView.FindViewById<ImageView>(Resource.Id.btnBitmapRepetir).SetImageResource(Resource.Drawable.calendario_visible);

                fragmentView.FindViewById<TextView>(Resource.Id.txtNameRepetir).Click += delegate
                {
                    new RepetirFragment(jugada).Show(Activity.FragmentManager, "");
                };
                fragmentView.FindViewById<ImageView>(Resource.Id.btnBitmapRepetir).Click += delegate
                {
                    new RepetirFragment(jugada).Show(Activity.FragmentManager, "");
                };
                fragmentView.FindViewById<LinearLayout>(Resource.Id.itemRepetirBoton).Click +=
                    delegate {
                        new RepetirFragment(jugada).Show(Activity.FragmentManager, "");
                    };
            }
        }

        /// <summary>
        /// Opens the ResultsEuromillones activity for the ticket's draw, passing SorteoId as a
        /// string under the "sorteoID" extra.
        /// </summary>
        public void open_escrutinio(object sender, EventArgs e)
        {
            Intent intent = new Intent();
            intent = new Intent(Activity, typeof(ResultsEuromillones));
            intent.PutExtra("sorteoID", jugada.simulaciones.SorteoId.ToString());
            StartActivity(intent);
        }
    }
}
