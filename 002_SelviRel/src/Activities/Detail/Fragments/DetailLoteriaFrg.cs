/*
 * Shows one national-lottery ticket in a fragment: it picks the ticket from fragment arguments,
 * the ticket service or the newest of the user's tickets, then fills the number images, price,
 * order, draw, shared-play and prize views. OnCreate must run before OnCreateView, because it
 * creates the service and empty collections that the loading helpers and the shared-play panel
 * read. All ticket loading is synchronous and blocks the view creation until the service returns.
 * When an invitation id is passed, a dialog lets the user accept or reject the shared play through
 * the same service.
 */
using Android.OS;
using Android.App;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using RalsaRex.Services;
using RalsaRex.Models;
using Android.Support.V7.Widget.Helper;
using Com.Bumptech.Glide;
using System.Collections.Generic;
using RalsaRex.Utils;
using System;
using Android.Graphics;
using Com.OneSignal;
using Newtonsoft.Json;
using Android.Support.V4.App;
using System.Threading.Tasks;

namespace SelviRel.Activities.Detail.Fragments
{
    public class DetailLoteriaFrg : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Static, so every instance of this fragment shares one service reference; OnCreate and
        /// the accept callback both replace it.
        /// </summary>
        static IUsuarioService _UserService;

        /// <summary>
        /// The ticket actually displayed; every view below is filled from it once OnCreateView has
        /// resolved it.
        /// </summary>
        Boletos jugada;
        Boletos boleto;
        /// <summary>
        /// Filled by ObtenerListaBoletos and scanned for the most recently created ticket.
        /// </summary>
        List<Boletos> listBoletos;
        /// <summary>
        /// Comes from the "invitaciones" argument and is copied onto the displayed ticket before
        /// the shared panel is built.
        /// </summary>
        List<Compartir> invitaciones;

        public ListView listView;

        LinearLayout layoutBoleto;
        LinearLayout layoutCompartido;

        TextView fecha;
        TextView precio;
        TextView pedido;
        TextView premio;
        TextView nombresCompartidos;
        TextView participacionCompartidos;
        TextView premiosCompartidos;
        TextView numero;

        Button btn_results;

        UsuarioService _service;

        public EventHandler<Boletos> CompartirHandler { get; set; }
        public EventHandler<Boletos> AbonarseHandler { get; set; }
        public EventHandler<Boletos> CompartirAbandonarHandler { get; set; }
        public EventHandler<Boletos> AbonarseAbandonarHandler { get; set; }

        public View fragmentView;

        /// <summary>
        /// The three argument strings below hold the literal "Error" when their argument is
        /// missing, and OnCreateView branches on that value.
        /// </summary>
        string sorteoID;

        string jugadaJSON;

        string invitacionJSON;

        public static DetailLoteriaFrg newInstance()
        {
            DetailLoteriaFrg f = new DetailLoteriaFrg();
            return f;
        }

        public DetailLoteriaFrg() { }

        public void ObtenerBoletoId(String sorteoId)
        {
            // Task.Run moves the service call off the calling thread, but .Result waits for it, so
            // the view stays blocked until the ticket arrives and any service exception surfaces
            // here wrapped in an AggregateException.
            boleto = Task.Run(() => _UserService.ObtenerBoletoPorID(sorteoID, false, false)).Result;
        }

        public void ObtenerListaBoletos()
        {
            // Same blocking pattern as ObtenerBoletoId, replacing the whole list with the service
            // result.
            listBoletos = Task.Run(() => _UserService.ObtenerBoletos()).Result;
        }
        public async void ObtenerInvitaciones()
        {

        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Created here rather than in the constructor, so the loading helpers must not be
            // called before OnCreate.
            _UserService = new UsuarioService();
            invitaciones = new List<Compartir>();
            boleto = new Boletos();
            listBoletos = new List<Boletos>();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            fragmentView = inflater.Inflate(Resource.Layout.detail_loteria, container, false);

            GASConnect.GetGASInstance().Track_App_Page("Detalle Loteria");

            var args = Arguments;

            if (args != null)
            {
                sorteoID = args.GetString("sorteoID") ?? "Error";

                jugadaJSON = args.GetString("jugada") ?? "Error";

                invitacionJSON = args.GetString("invitacionID") ?? "Error";

                // Unlike the other arguments, this one has no "Error" fallback; the JSON text is
                // turned straight into the invitation list.
                invitaciones = JsonConvert.DeserializeObject<List<Compartir>>(args.GetString("invitaciones"));
            }

            // Carga redondos

            var layout_MainPage = fragmentView.FindViewById<LinearLayout>(Resource.Id.mainLoadingLayout);
            layout_MainPage.Visibility = ViewStates.Invisible;

            layout_MainPage = fragmentView.FindViewById<LinearLayout>(Resource.Id.mainLoadingLayout);
            layout_MainPage.Visibility = ViewStates.Visible;

            fecha = fragmentView.FindViewById<TextView>(Resource.Id.dateDetail);
            precio = fragmentView.FindViewById<TextView>(Resource.Id.priceDetail);
            pedido = fragmentView.FindViewById<TextView>(Resource.Id.pedidoid);
            premio = fragmentView.FindViewById<TextView>(Resource.Id.premioText);
            numero = fragmentView.FindViewById<TextView>(Resource.Id.numberDetail);

            btn_results = fragmentView.FindViewById<Button>(Resource.Id.btn_results);

            premio.Visibility = ViewStates.Invisible;
            btn_results.Visibility = ViewStates.Gone;


            // Source order: a serialized ticket in the arguments wins, then a draw id fetched from
            // the service, and otherwise the newest ticket in the user's list.
            if (jugadaJSON != "Error")
            {
                jugada = JSON.DeserializeBoletoJSON(jugadaJSON);
            }
            else if (sorteoID != "Error")
            {
                // The dialog is shown and dismissed around a blocking call on the same thread, so
                // it may never be drawn before it is dismissed.
                ProgressDialog progress = new ProgressDialog(Activity);
                progress.SetMessage("Obteniendo boleto");
                progress.SetCancelable(false);
                progress.Show();

                ObtenerBoletoId(sorteoID);
                jugada = boleto;
                progress.Dismiss();
            }
            else
            {
                ProgressDialog progress = new ProgressDialog(Activity);
                progress.SetMessage("Obteniendo boleto");
                progress.SetCancelable(false);
                progress.Show();

                ObtenerListaBoletos();
                var boletos = listBoletos;
                // Start value earlier than any real creation date, so the first parsed ticket
                // always replaces it.
                DateTime ultimaFecha = DateTime.ParseExact("1700-01-01", "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                int i = 0;
                // Keeps the index of the latest Creado_el; because the comparison is strict, equal
                // timestamps keep the earlier index. With an empty list i stays 0 and boletos[0]
                // is still read.
                for (int j = 0; j < boletos.Count; j++)
                {
                    // Creado_el must match "yyyy-MM-dd HH:mm:ss" exactly or ParseExact throws.
                    DateTime fechaActual = DateTime.ParseExact(boletos[j].Creado_el, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    if (fechaActual > ultimaFecha)
                    {
                        ultimaFecha = fechaActual;
                        i = j;
                    }
                }
                jugada = boletos[i];
                progress.Dismiss();

                // A winning simulated prize on the newest ticket triggers the rate-the-app prompt.
                if (jugada.simulaciones.Premio > 0)
                {
                    SelviRel.utils.ClienteUtilsAndroid.RateApp(Activity);
                }

            }

            // PremioTotal is shown here, but the simulation block further down overwrites this
            // text whenever a simulation with a draw id exists.
            if (jugada.Premiado == true)
            {
                premio.Visibility = ViewStates.Visible;
                premio.Text = "Premio:" + jugada.PremioTotal.ToString() + " €";
            }

            layoutBoleto = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutBoleto);
            layoutCompartido = fragmentView.FindViewById<LinearLayout>(Resource.Id.layoutCompartidos);

            // The ticket panel stays invisible while it is filled and is made visible at the end
            // of OnCreateView.
            layoutBoleto.Visibility = ViewStates.Invisible;
            layoutCompartido.Visibility = ViewStates.Gone;

            nombresCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.nombresJugador);
            participacionCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.participacionJugador);
            premiosCompartidos = fragmentView.FindViewById<TextView>(Resource.Id.premioCompartidos);

            var imgMiniatura = fragmentView.FindViewById<ImageView>(Resource.Id.imgMiniatura);
            // A purchased ticket uses the draw's thumbnails; scanned tickets, or draws without
            // thumbnails, fall back to the ticket's own list, and with neither the image view is
            // left untouched.
            if (jugada.EsEscanedo == false && jugada.Sorteo != null && jugada.Sorteo.Miniaturas.Count > 0)
            {
                Glide.With(imgMiniatura.Context)
                .Load(JuegoUtils.ObtenerMiniaturaDecimo(jugada.Sorteo.Miniaturas))
                .Into(imgMiniatura);
            }
            else if(jugada.Miniaturas != null && jugada.Miniaturas.Count > 0)
            {
                Glide.With(imgMiniatura.Context)
                .Load(JuegoUtils.ObtenerMiniaturaDecimo(jugada.Miniaturas))
                .Into(imgMiniatura);
            }
                
            

            // Números
            

            List<int> Numeros = new List<int>();

            // Maps the first five characters of the first bet's first number to digit drawables,
            // e.g. "04217" gives N0, N4, N2, N1, N7. Any other character adds nothing, leaving
            // fewer than five entries for the five image views below.
            for (int i = 0; i < 5; i++)
            {
                switch (jugada.Apuestas[0].numeros[0][i])
                {
                    case '0':
                        Numeros.Add(Resource.Drawable.N0);
                        break;
                    case '1':
                        Numeros.Add(Resource.Drawable.N1);
                        break;
                    case '2':
                        Numeros.Add(Resource.Drawable.N2);
                        break;
                    case '3':
                        Numeros.Add(Resource.Drawable.N3);
                        break;
                    case '4':
                        Numeros.Add(Resource.Drawable.N4);
                        break;
                    case '5':
                        Numeros.Add(Resource.Drawable.N5);
                        break;
                    case '6':
                        Numeros.Add(Resource.Drawable.N6);
                        break;
                    case '7':
                        Numeros.Add(Resource.Drawable.N7);
                        break;
                    case '8':
                        Numeros.Add(Resource.Drawable.N8);
                        break;
                    case '9':
                        Numeros.Add(Resource.Drawable.N9);
                        break;
                }

            }

            fragmentView.FindViewById<ImageView>(Resource.Id.digitOne).SetImageResource(Numeros[0]);
            fragmentView.FindViewById<ImageView>(Resource.Id.digitTwo).SetImageResource(Numeros[1]);
            fragmentView.FindViewById<ImageView>(Resource.Id.digitThree).SetImageResource(Numeros[2]);
            fragmentView.FindViewById<ImageView>(Resource.Id.digitFour).SetImageResource(Numeros[3]);
            fragmentView.FindViewById<ImageView>(Resource.Id.digitFive).SetImageResource(Numeros[4]);

            // Two fixed decimals, e.g. 1.5 becomes "Precio: 1.50€"; delivery and donation lines
            // are appended after it.
            precio.Text = "Precio: " + String.Format("{0:0.00}", jugada.Precio) + "€";

            if(jugada.Pedido != null)
            {
                precio.Text += System.Environment.NewLine + "Forma de envío: ";

                // The stored order itself is rewritten, so the raw value "consignacion" is
                // replaced by "Digital" on the shared ticket object.
                if (jugada.Pedido.Forma_envio == "consignacion")
                {
                    jugada.Pedido.Forma_envio = "Digital";
                }

                // A pickup location, when present, is shown instead of the delivery method.
                if (jugada.Pedido.Sede != null)
                {
                    precio.Text += jugada.Pedido.Sede;
                }
                else
                {
                    precio.Text += jugada.Pedido.Forma_envio;
                }

                // Shipping cost is appended in both cases, e.g. " (+2.5€)".
                precio.Text += " (+" + jugada.Pedido.Gastos_envio + "€)";
            }

           
            if(jugada.Importe_donacion > 0)
            {
                precio.Text += System.Environment.NewLine + "Donación: +" + jugada.Importe_donacion + "€";
            }

            // Scanned tickets have no order, so the order line is blanked instead of showing an
            // id.
            if(jugada.EsEscanedo == false)
            {
                pedido.Text = "Pedido ID: " + jugada.PedidoId;
            }
            else
            {
                pedido.Text = "";
            }
            
            fecha.Text = "Sorteo " + jugada.FechaBoleto;

            // Without a fraction, series and fraction are shown as "*" and the no-coupon notice is
            // made visible.
            if (jugada.valores_jugada.Fraccion == null)
            {
                numero.Text = "Número " + jugada.Apuestas[0].numeros[0] + " Serie *  Fracción *";
                fragmentView.FindViewById<TextView>(Resource.Id.NoCupon).Visibility = ViewStates.Visible;
            }
            else
            {
                numero.Text = "Número " + jugada.Apuestas[0].numeros[0] + " Serie " + jugada.valores_jugada.Serie + " Fracción " + jugada.valores_jugada.Fraccion;
                fragmentView.FindViewById<TextView>(Resource.Id.NoCupon).Visibility = ViewStates.Gone;
            }
         

            ObtenerInvitaciones();           
            

            // Replaces whatever invitations the ticket carried with the list passed in the
            // arguments.
            jugada.Invitaciones = invitaciones;
            // The shared panel appears only when more than one invitation exists.
            if (jugada.Invitaciones.Count > 1)
            {
                layoutCompartido.Visibility = ViewStates.Visible;
                string participacion = "";
                
                
                // Equal share per accepted player, e.g. 4 accepted gives "25%" and 3 gives
                // "33.33%" because of the "0.##" format.
                participacion = String.Format("{0:0.##}", 100.0 / jugada.CountInvitacionesAceptadas) + "%";
                

                nombresCompartidos.Text = "";
                premiosCompartidos.Text = "";
                participacionCompartidos.Text = "";

                // Builds three parallel columns, one line per accepted invitation, so the name,
                // share and prize rows stay aligned; invitations that are not accepted are skipped
                // entirely.
                foreach (var item in jugada.Invitaciones)
                {
                    if (item.Aceptada == 1)
                    {
                        // Names longer than 15 characters are cut, e.g. a 20-character name keeps
                        // its first 15 characters followed by "...".
                        if(item.NombreInvitado.Length > 15)
                        {
                            nombresCompartidos.Text += item.NombreInvitado.Substring(0, 15) + "..." + System.Environment.NewLine;
                        }
                        else
                        {
                            nombresCompartidos.Text += item.NombreInvitado + System.Environment.NewLine;
                        }
                        
                        participacionCompartidos.Text += participacion + System.Environment.NewLine;
                        premiosCompartidos.Text += item.Premio + "€" + System.Environment.NewLine ;
                    }
                }

                // Adds a trailing line giving the count of accepted players above ten.
                if(jugada.CountInvitacionesAceptadas > 10)
                {
                    nombresCompartidos.Text += "Y " + (jugada.CountInvitacionesAceptadas - 10) + "invitados más";
                }
            }

            // A simulation with a non-zero draw id sets the prize text, shows the prize and
            // enables the results button, which needs that draw id.
            if (jugada.simulaciones != null && jugada.simulaciones.SorteoId != 0)
            {
                premio.Text = "Premio: " + string.Format("{0:0.00}", jugada.simulaciones.Premio) + "€";

                if (jugada.simulaciones.Premio > 0)
                {
                    SelviRel.utils.ClienteUtilsAndroid.RateApp(Activity);
                }

                premio.Visibility = ViewStates.Visible;
                btn_results.Visibility = ViewStates.Visible;
            }

            // Only reached when an invitation id was passed; the dialog is shown after the ticket
            // has been rendered.
            if (invitacionJSON != "Error")
            {
              
                Android.App.AlertDialog.Builder confirmDialog = new Android.App.AlertDialog.Builder(Activity);
                confirmDialog.SetTitle("¿Quieres aceptar la jugada compartida?");
                confirmDialog.SetMessage("Recuerda que también compartirás los premios");
                confirmDialog.SetPositiveButton("Aceptar",async (senderAlert, eventArgs) =>
                {
                    // Creates a fresh service before the call.
                    _UserService = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();
                    // The second argument tells the service whether the invitation is accepted or
                    // rejected; the toast reports the returned success flag.
                    bool atender = await _UserService.AceptarInvitacionJugada(invitacionJSON, true);
                    pr.Dismiss();
                    if (atender)
                    {
                        Toast.MakeText(Activity, "Invitación aceptada", ToastLength.Short).Show();
                    }
                    else
                    {
                        Toast.MakeText(Activity, "Error al aceptar la invitación", ToastLength.Short).Show();
                    }
                });
                confirmDialog.SetNegativeButton("Rechazar", async (senderAlert, eventArgs) =>
                {
                    // Rejection ignores the service result and closes the host activity.
                    await _UserService.AceptarInvitacionJugada(invitacionJSON, false);
                    Activity.Finish();
                });
                Dialog confirmar = confirmDialog.Create();
                confirmar.Show();
            } 
            
            // Reveals the ticket panel only after all its fields have been filled.
            layoutBoleto.Visibility = ViewStates.Visible;


            btn_results.Click += OpenResults;

            return fragmentView;
        }

        /// <summary>
        /// Opens the national-lottery results screen for the simulated draw.
        /// </summary>
        public void OpenResults(object sender, EventArgs e)
        {
           
            Android.Content.Intent myIntent = new Intent(Activity, typeof(SelviRel.Activities.ResultsLoteriaNacional));
            // The draw id is passed as a string extra under "sorteoID".
            myIntent.PutExtra("sorteoID", jugada.simulaciones.SorteoId.ToString());
            StartActivity(myIntent);
        }
    }
}
