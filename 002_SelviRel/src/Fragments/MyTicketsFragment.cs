/*
 * Shows the user's plays in a list with two views: purchased plays, built from Boletos and
 * JugadaPenya participations fetched through the user service, and scanned plays, read from a
 * local store and refreshed through the games service when any are out of date. OnCreateView first
 * binds whatever list BD reports as saved, then starts the loader for the current view. Each
 * loader fills listaJugadas and calls DibujarJugadas, which sorts the list, saves it, and binds a
 * fresh adapter wired to the share, subscribe, unsubscribe and leave handlers. _visionEscaneadas
 * picks the loader, the refresh action and the empty-state image, and
 * RalsaRex.Constants.misJugadasCompradas keeps the last purchased list so the view can switch back
 * without a fetch. A filter panel toggles nine flags in valoresFiltro through OnClick, and
 * ResultadoFiltro applies them to listaJugadas.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using System;
using SelviRel.Activities.Detail;
using Android.Support.V4.Widget;

using RalsaRex.Services;
using RalsaRex.Models;
using System.Collections.Generic;
using Android.Views;
using RalsaRex.Utils;
using Android.Content.Res;
using Android.Graphics;
using SelviRel.Adapters;
using SelviRel.utils;
using System.Linq;
using RalsaRex;
using CalnoNex.Models;
using CalnoNex.BDLocal;
using Boleto = RalsaRex.Models.Boletos;
using RalsaRex.Enums;

namespace SelviRel.Fragments
{
    /// <summary>
    /// Implements View.IOnClickListener so every filter control registered with
    /// SetOnClickListener(this) in OnCreateView is handled by the single OnClick switch.
    /// </summary>
    public class MyTicketsFragment : Android.Support.V4.App.Fragment, View.IOnClickListener
    {
        private const string ARG_SECTION_NUMBER = "section_number";
        /// <summary>
        /// Static, so all instances share one service object. OnCreate and each confirm dialog
        /// replace it with a new UsuarioService before it is used.
        /// </summary>
        private static IUsuarioService _service;
        private IJuegosService _juegoService;
        SwipeRefreshLayout mSwipeRefreshLayout;
        private List<Boletos> boletosList;
        private List<JugadaPenya> _participaciones;
        /// <summary>
        /// The list the purchased or scanned view is built from. DibujarJugadas replaces it with a
        /// sorted copy, and the filters read it without changing it.
        /// </summary>
        private List<IJugada> listaJugadas;
        /// <summary>
        /// Output of FiltroEspeciales, holding Boletos that pass the subscription, shared and
        /// active filters. FiltrosGenerales reads it next.
        /// </summary>
        private List<IJugada> listaJugadasEspeciales;
        /// <summary>
        /// Output of FiltrosGenerales, or listaJugadas itself when no filter is set.
        /// ResultadoFiltro binds it to the list view.
        /// </summary>
        private List<IJugada> listaJugadasGenerales;
        private bool filtroChecked;
        ListView listViewBoletos;
        MyTicketsScreenAdapter myTicketsAdapter;
        /// <summary>
        /// Cached view. A second OnCreateView call returns it as is, so the setup and the handler
        /// subscriptions run only once per fragment instance.
        /// </summary>
        View rootView;
        ImageView imageSinBoletos;
        Button btnCompradas;
        Button btnEscaneadas;
        /// <summary>
        /// False means the purchased view and true means the scanned view. Loaders and
        /// DibujarJugadas read it to decide whether to draw and which empty image to show.
        /// </summary>
        bool _visionEscaneadas;
        /// <summary>
        /// Static flag map shared by every instance, with nine keys: six game keys and grupo,
        /// abonados and activos. Setting a key to true means that filter is selected.
        /// </summary>
        private static Dictionary<string, bool> valoresFiltro;

        /// <summary>
        /// Factory that stores the section number in Arguments. Android keeps the Arguments bundle
        /// when it recreates the fragment.
        /// </summary>
        public static MyTicketsFragment newInstance(int sectionNumber)
        {
            var fragment = new MyTicketsFragment();
            var args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _service = new UsuarioService();
            boletosList = new List<Boletos>();
            _participaciones = new List<JugadaPenya>();
            // On first creation rootView is still null, so this only builds the flag dictionary
            // and skips restyling the filter buttons.
            InitializeFilterValues();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,Bundle savedInstanceState)
        {
            // The view is inflated and wired only the first time. Later calls return the cached
            // rootView, so none of the Click, Refresh or ItemClick handlers below are subscribed
            // twice.
            if (rootView == null)
            {
                rootView = inflater.Inflate(Resource.Layout.mybetstickets, container, false);
                mSwipeRefreshLayout = rootView.FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);
                listViewBoletos = rootView.FindViewById<ListView>(Resource.Id.listViewBoletos);
                imageSinBoletos = rootView.FindViewById<ImageView>(Resource.Id.imageSinBoletos);
                btnCompradas = ((Button)rootView.FindViewById(Resource.Id.btnCompradas));
                btnEscaneadas = ((Button)rootView.FindViewById(Resource.Id.btnEscaneadas));
                // Must run after listViewBoletos is found because it sets that view's adapter. It
                // shows the saved list at once while the loader below awaits the network.
                RecuperarJugadasBD();
                // Picks the loader from the current view flag. Both loaders are async void, so
                // this call returns at their first await and OnCreateView carries on.
                if (!_visionEscaneadas)
                    ObtenerJugadasCompradas();
                else
                    ObtenerJugadasEscaneadasAsync();   
                // AbrirBoleto reads the item from myTicketsAdapter by position, so the adapter
                // bound last decides which play opens.
                listViewBoletos.ItemClick += AbrirBoleto;
                // A pull-to-refresh in the purchased view refetches tickets and participations. In
                // the scanned view it reloads from the local store.
                mSwipeRefreshLayout.Refresh += delegate
                {
                    if (!_visionEscaneadas)
                        ActualizarCompradasBoletos();
                    else
                        ObtenerJugadasEscaneadasAsync();
                    // Runs as soon as the async loader reaches its first await, before the data
                    // arrives. DibujarJugadas later sets Refreshing to true and then false around
                    // its own drawing.
                    mSwipeRefreshLayout.Refreshing = false;
                };
                btnCompradas.Click += delegate 
                {
                    // Switching tabs clears every filter flag and restyles the filter buttons, so
                    // a filter chosen in one view does not carry over to the other.
                    InitializeFilterValues();
                    btnCompradas.SetBackgroundResource(Resource.Color.custom_fondo_completo_selected);
                    btnCompradas.SetTextColor(ColorStateList.ValueOf(Color.White));
                    btnEscaneadas.SetBackgroundResource(Resource.Drawable.custom_fondo_completo);
                    btnEscaneadas.SetTextColor(ColorStateList.ValueOf(ColorUtilsAndroid.GetColorBluePrimary()));
                    // MostrarCompradas works from the cached list without awaiting anything, so
                    // this dialog is dismissed as soon as that call returns.
                    ProgressDialog loading = new ProgressDialog(Context);
                    loading.SetMessage("Cargando mis boletos...");
                    loading.Show();
                    // Must be set before MostrarCompradas, because that method draws only when the
                    // flag is false.
                    _visionEscaneadas = false;
                    MostrarCompradas();
                    loading.Dismiss();
                };

                btnEscaneadas.Click += delegate
                {
                    // Same reset as the purchased button, with the highlight swapped to this
                    // button.
                    InitializeFilterValues();
                    btnEscaneadas.SetBackgroundResource(Resource.Color.custom_fondo_completo_selected);
                    btnEscaneadas.SetTextColor(ColorStateList.ValueOf(Color.White));
                    btnCompradas.SetBackgroundResource(Resource.Drawable.custom_fondo_completo);
                    btnCompradas.SetTextColor(ColorStateList.ValueOf(ColorUtilsAndroid.GetColorBluePrimary()));
                    // Set before loading, so DibujarJugadas picks the scanned empty image and
                    // ActualizarEscaneadas starts accepting new scans.
                    _visionEscaneadas = true;
                    ObtenerJugadasEscaneadasAsync();
                    
                };
                // The close icon, the filter panel container, each filter chip, and the restore
                // and accept buttons all share OnClick.
                rootView.FindViewById<ImageView>(Resource.Id.cierraMisJugadasFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnListaBuscarMisJugadas).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnListaMisJugadasFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnBonolotoMisJugadasFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnPrimitivaMisJugadasFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnQuinielaMisJugadasFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnEuromillonesMisJugadasFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnGordoMisJugadasFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnLoteriaNacionalMisJugadasFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnMisJugadasCompartidasFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnMisjugadasAbonadasFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnMisJugadasActivalFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.btnListaMisJugadasFilter).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.restaurarFiltroMyTickets).SetOnClickListener(this);
                rootView.FindViewById<LinearLayout>(Resource.Id.aceptarFiltroMyTickets).SetOnClickListener(this);
                return rootView;
            }
            else
                return rootView;
        }

        /// <summary>
        /// Refetches tickets and then participations in sequence, merges them into a new
        /// listaJugadas, caches the result for MostrarCompradas, and draws it whatever the current
        /// view.
        /// </summary>
        async void ActualizarCompradasBoletos()
        {
            boletosList = await _service.ObtenerBoletos();
            _participaciones = await _service.ObtenerParticipaciones();
            listaJugadas = new List<IJugada>();

            // A null or empty result adds nothing. If both are empty, listaJugadas is an empty
            // list and DibujarJugadas shows the empty image.
            if (boletosList != null)
                if (boletosList.Count > 0)
                {
                    listaJugadas.AddRange(boletosList);
                }

            if (_participaciones != null)
                if (_participaciones.Count > 0)
                {
                    listaJugadas.AddRange(_participaciones);
                }

            // This shared cache is what MostrarCompradas restores when the user switches back to
            // the purchased view.
            RalsaRex.Constants.misJugadasCompradas = listaJugadas;
            DibujarJugadas();
        }

        /// <summary>
        /// Appends one scanned play and redraws, but only while the scanned view is shown.
        /// listaJugadas must already be non-null, which ObtenerJugadasEscaneadasAsync leaves it
        /// when the local store exists.
        /// </summary>
        public void ActualizarEscaneadas(JugadaEscaneada escaneada)
        {
            if (_visionEscaneadas)
            {
                listaJugadas.Add(escaneada);
                DibujarJugadas();
            }
        }

        /// <summary>
        /// Same fetch and merge as ObtenerJugadasCompradas. It always updates the cache, but
        /// redraws only in the purchased view, so a call during the scanned view does not replace
        /// that list.
        /// </summary>
        public async void ActualizarPenyas()
        {
            boletosList = await _service.ObtenerBoletos();
            _participaciones = await _service.ObtenerParticipaciones();

            listaJugadas = new List<IJugada>();

            if (boletosList != null)
                if (boletosList.Count > 0)
                {
                    listaJugadas.AddRange(boletosList);
                }

            if (_participaciones != null)
                if (_participaciones.Count > 0)
                {
                    listaJugadas.AddRange(_participaciones);
                }

            RalsaRex.Constants.misJugadasCompradas = listaJugadas;

            if (!_visionEscaneadas)
                DibujarJugadas();
        }

        /// <summary>
        /// Restores the purchased list from RalsaRex.Constants.misJugadasCompradas without a
        /// network call. If listaJugadas is null, it shows the generic empty image instead.
        /// </summary>
        void MostrarCompradas()
        {
            if (listaJugadas != null)
            {
                listaJugadas.AddRange(_participaciones);
                // After this assignment, listaJugadas is the list last stored by a fetch.
                // DibujarJugadas then sorts a copy, so the cached list itself is not reordered.
                listaJugadas = RalsaRex.Constants.misJugadasCompradas;

                if (!_visionEscaneadas)
                    DibujarJugadas();
            }
            else
            {
                // Same empty state DibujarJugadas uses for a null list: hide the list and show the
                // generic image.
                imageSinBoletos.SetImageResource(Resource.Drawable.sin_boletos);
                listViewBoletos.Visibility = ViewStates.Gone;
                imageSinBoletos.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Loader for the purchased view, also called after a successful subscribe, unsubscribe or
        /// leave. It awaits tickets and then participations, merges them with tickets first,
        /// publishes the merge to the shared cache, and draws only while the purchased view is
        /// shown.
        /// </summary>
        public async void ObtenerJugadasCompradas()
        {
            boletosList = await _service.ObtenerBoletos();
            _participaciones = await _service.ObtenerParticipaciones();

            listaJugadas = new List<IJugada>();

            if (boletosList != null)
                if (boletosList.Count > 0)
                {
                    listaJugadas.AddRange(boletosList);
                }

            if (_participaciones != null)
                if (_participaciones.Count > 0)
                {
                    listaJugadas.AddRange(_participaciones);
                }

            RalsaRex.Constants.misJugadasCompradas = listaJugadas;

            if (!_visionEscaneadas)
                DibujarJugadas();
        }

        /// <summary>
        /// Loader for the scanned view. It reads stored plays from the local store, rebuilds them
        /// through the games service when EsNecesarioActualizar finds a stale one, stores the
        /// result back, and then draws.
        /// </summary>
        public async void ObtenerJugadasEscaneadasAsync()
        {
            _juegoService = new JuegosService();

            listaJugadas = new List<IJugada>();

            DAO dbLocal = RalsaRex.Constants.bdLocal;
            // With no local store, listaJugadas becomes null. EsNecesarioActualizar then returns
            // false and DibujarJugadas shows the generic empty image.
            listaJugadas = dbLocal?.ObtenerJugadas();

            // The stored list is only replaced when at least one play qualifies. Otherwise the
            // cached list is drawn as is, with no network call.
            if (EsNecesarioActualizar())
            {
                dbLocal.BorrarJugadas();
                // The stored plays are deleted before the service call, and whatever list the
                // service returns is written back in one AgregarJugada call.
                listaJugadas = await _juegoService.ActualizarJugadasEscaneadasAsync(listaJugadas);
                dbLocal.AgregarJugada(listaJugadas);
            }
            
            DibujarJugadas();
        }

        /// <summary>
        /// Returns true at the first scanned play whose obtenerFecha is before today and whose
        /// estado is 1. For example, a play dated yesterday with estado 1 gives true, while one
        /// dated today gives false because the comparison is strict.
        /// </summary>
        private bool EsNecesarioActualizar()
        {
            if (listaJugadas != null)
            {
                // Removes nulls in place so the cast below never sees one. This also changes the
                // list the caller keeps.
                listaJugadas.RemoveAll(item => item == null);
                for (int i = 0; i < listaJugadas.Count; i++)
                {
                    // Every element has to be a JugadaEscaneada. This method is only reached from
                    // the scanned loader, whose list comes from the local store.
                    JugadaEscaneada jugada = (JugadaEscaneada)listaJugadas[i];

                    if (jugada.obtenerFecha() < DateTime.Today && jugada.estado == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Common draw step. It drops nulls, sorts newest first, and either shows the empty image
        /// or saves the list, binds a new adapter and subscribes the four action handlers.
        /// </summary>
        private void DibujarJugadas()
        {
            // Shows the refresh spinner while drawing. The last line of the method clears it on
            // every path.
            mSwipeRefreshLayout.Refreshing = true;

            if (listaJugadas != null)
            {
                listaJugadas.RemoveAll(item => item == null);
                // OrderByDescending is stable, so plays with equal dates keep their merge order,
                // with tickets before participations. The adapter is bound to this sorted list, so
                // click positions match it.
                listaJugadas = listaJugadas.OrderByDescending(jugada => jugada.obtenerFecha()).ToList();

                // The empty image depends on the view: sin_boletos_escaneados for the scanned view
                // and mis_escaneados for the purchased view.
                if (listaJugadas.Count == 0)
                {
                    if (_visionEscaneadas)
                        imageSinBoletos.SetImageResource(Resource.Drawable.sin_boletos_escaneados);
                    else
                        imageSinBoletos.SetImageResource(Resource.Drawable.mis_escaneados);
                    listViewBoletos.Visibility = ViewStates.Gone;
                    imageSinBoletos.Visibility = ViewStates.Visible;
                }
                else
                {
                    // Passes the sorted list, as serialized by JSON.SerializeJSON, to
                    // BD.saveJugadasList. RecuperarJugadasBD reads what BD holds on the next
                    // OnCreateView.
                    SelviRel.utils.BD.saveJugadasList(JSON.SerializeJSON(listaJugadas), this.Activity);
                    myTicketsAdapter = new MyTicketsScreenAdapter(this.Activity, listaJugadas);
                    listViewBoletos.Adapter = myTicketsAdapter;
                    // All four events are cleared before subscribing, so each handler is attached
                    // to this adapter exactly once.
                    myTicketsAdapter.CompartirHandler = null;
                    myTicketsAdapter.CompartirAbandonarHandler = null;
                    myTicketsAdapter.AbonarseHandler = null;
                    myTicketsAdapter.AbonarseAbandonarHandler = null;
                    myTicketsAdapter.CompartirHandler += new EventHandler<Boleto>(CompartirEvento);
                    myTicketsAdapter.AbonarseHandler += new EventHandler<Boleto>(AbonarseEvento);
                    myTicketsAdapter.AbonarseAbandonarHandler += new EventHandler<Boleto>(AbonarseAbandonarEvento);
                    myTicketsAdapter.CompartirAbandonarHandler += new EventHandler<Boleto>(CompartirAbandonarEvento);
                    listViewBoletos.Visibility = ViewStates.Visible;
                    imageSinBoletos.Visibility = ViewStates.Gone;
                }
            }
            
            else
            {
                // A null list, as opposed to an empty one, always shows the generic sin_boletos
                // image whatever the view.
                imageSinBoletos.SetImageResource(Resource.Drawable.sin_boletos);
                listViewBoletos.Visibility = ViewStates.Gone;
                imageSinBoletos.Visibility = ViewStates.Visible;
            }
            mSwipeRefreshLayout.Refreshing = false;
        }
        /// <summary>
        /// Binds the list from BD.getJugadasList when BD.hasJugadasListSaved is true, so the screen
        /// has content before the loaders finish. It changes only the adapter, not the visibility
        /// of the list or the empty image.
        /// </summary>
        public void RecuperarJugadasBD()
        {
            if (BD.hasJugadasListSaved(this.Activity))
            {
                myTicketsAdapter = new MyTicketsScreenAdapter(this.Activity, BD.getJugadasList(this.Activity));
                listViewBoletos.Adapter = myTicketsAdapter;
            }
        }
        /// <summary>
        /// In the Lite version it shows the download prompt instead. Otherwise it reloads the
        /// ticket by Id, passing true as the third argument when Compartida is null and false when
        /// it is set, and shares the reloaded ticket.
        /// </summary>
        async void CompartirEvento(Object sender, Boleto e)
        {
            if (RalsaRex.Constants.VersionApp != TipoVersion.Lite)
            {
                if (e.Compartida == null)
                {
                    e = await _service.ObtenerBoletoPorID(e.Id.ToString(), true, true);
                }
                else
                {
                    e = await _service.ObtenerBoletoPorID(e.Id.ToString(), true, false);
                }
                ShareDialog(e);
            }
            else
            {
                SelviRel.utils.LiteVersion.MostrarDescargaLite(Activity, "Para poder compartir una jugada");
            }
        }

        /// <summary>
        /// Sends the invitation text, built from the client's name, the draw name from JuegoUtils
        /// and the ticket's Link, as a plain-text ACTION_SEND intent.
        /// </summary>
        public void ShareDialog(Boleto jugada)
        {
            try
            {
                var sendIntent = new Intent();
                sendIntent.SetAction(Intent.ActionSend);
                sendIntent.PutExtra(Intent.ExtraText, "Tu amigo " + RalsaRex.Constants.cliente.nombre + " quiere compartir su jugada de " + JuegoUtils.ObtenerNombreSorteo(jugada.JuegoId, false) + " y sus premios. Puedes aceptar aquí: "+jugada.Link);
                sendIntent.SetType("text/plain");
                // StartActivity throws ActivityNotFoundException if no app accepts ACTION_SEND.
                // The catch below turns that, or any other exception, into a short toast.
                StartActivity(sendIntent);
            }
            catch (Exception ex)
            {
                Toast.MakeText(Context, "Error al compartir", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Subscribe flow. Outside Lite it asks for confirmation first. Accept calls AbonarseJugada
        /// with the ticket Id and reloads the purchased list on success.
        /// </summary>
        private void AbonarseEvento(Object sender, Boleto e)
        {
            if (RalsaRex.Constants.VersionApp != TipoVersion.Lite)
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetTitle("¿Quieres jugar cada semana esta jugada?");
                alert.SetMessage("Cada lunes se renovará automáticamente para toda la semana");

                // The progress dialog is not cancelable, so the user cannot dismiss it while the
                // service call is pending. It is dismissed after the toast on both outcomes.
                alert.SetPositiveButton("Aceptar", async delegate (object senderAlert, DialogClickEventArgs args) {

                    _service = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();

                    bool abonarse = await _service.AbonarseJugada(e.Id);

                    if (abonarse)
                    {
                        Toast.MakeText(Activity, "¡Enhorabuena!, Te has abonado correctamente a la jugada. ¡Mucha suerte!", ToastLength.Short).Show();
                        // A fresh fetch is needed because subscription state comes from the
                        // server. The adapter rebuilt by DibujarJugadas then shows the new state.
                        ObtenerJugadasCompradas();
                    }
                    else
                    {
                        Toast.MakeText(Activity, "Ups... No se ha podido abonar a la jugada. Vuelve a intentarlo más tarde", ToastLength.Short).Show();
                    }
                    pr.Dismiss();
                     });

                // Cancel does nothing beyond the dialog closing by default.
                alert.SetNegativeButton("Cancelar", delegate (object senderAlert, DialogClickEventArgs args) {
                });


                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                SelviRel.utils.LiteVersion.MostrarDescargaLite(Activity, "Para poder abonarte a una jugada");
            }
        }

        /// <summary>
        /// Unsubscribe flow, with the same confirm and progress pattern as AbonarseEvento. It needs
        /// e.Abono to be non-null, because its Id is what DesabonarseJugada receives.
        /// </summary>
        private void AbonarseAbandonarEvento(Object sender, Boleto e)
        {
            if (RalsaRex.Constants.VersionApp != TipoVersion.Lite)
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetTitle("¿Quieres eliminar el abono?");
                alert.SetMessage("Dejarás de renovar automáticamente la jugada para todos los sorteos");

                alert.SetPositiveButton("Aceptar", async delegate (object senderAlert, DialogClickEventArgs args) {

                    _service = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();

                    bool desabonado = await _service.DesabonarseJugada(e.Abono.Id);

                    if (desabonado)
                    {
                        Toast.MakeText(Activity, "¡Hecho!, Has eliminado correctamente el abono. ¡Recuerda que puedes volver a abonarte cuando quieras!", ToastLength.Short).Show();
                        ObtenerJugadasCompradas();
                    }
                    else
                    {
                        Toast.MakeText(Activity, "Ups... No se ha podido eliminar el abono. Vuelve a intentarlo más tarde", ToastLength.Short).Show();
                    }
                    pr.Dismiss();
                });

                alert.SetNegativeButton("Cancelar", delegate (object senderAlert, DialogClickEventArgs args) {
                });

                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                SelviRel.utils.LiteVersion.MostrarDescargaLite(Activity, "Para poder abonarte a una jugada");
            }
        }

        /// <summary>
        /// Leave-shared-play flow. On accept it finds the current user's invitation on the ticket,
        /// asks the service to delete it, and reloads the purchased list on success.
        /// </summary>
        private void CompartirAbandonarEvento(Object sender, Boleto e)
        {
            if (RalsaRex.Constants.VersionApp != TipoVersion.Lite)
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetTitle("Abandonar jugada");
                alert.SetMessage("Si abandonas la jugada compartida no participarás en los premios que se obtengan.");

                alert.SetPositiveButton("Aceptar", async delegate (object senderAlert, DialogClickEventArgs args) {

                    _service = new UsuarioService();
                    ProgressDialog pr = new ProgressDialog(Activity);
                    pr.SetMessage("Procesando petición");
                    pr.SetCancelable(false);
                    pr.Show();

                    int idInvitacion= -1;

                    // Compares InvitadoId as a string with the logged-in user's cliente_id and
                    // stops at the first match. If nothing matches, idInvitacion stays -1 and that
                    // value is sent on.
                    foreach(var item in e.Invitaciones)
                    {
                        if(item.InvitadoId.ToString() == RalsaRex.Constants.user.cliente_id)
                        {
                            idInvitacion = item.Id;
                            break;
                        }
                    }

                    bool eliminaInvitacion = await _service.EliminarInvitacionJugada(idInvitacion);

                    if (eliminaInvitacion)
                    {
                        Toast.MakeText(Activity, "Has abandonado la jugada correctamente.Ya no participarás en los premios que se puedan obtener.", ToastLength.Short).Show();
                        ObtenerJugadasCompradas();
                    }
                    else
                    {
                        Toast.MakeText(Activity, "Ha ocurrido un error. Vuelve a intentarlo más tarde.", ToastLength.Short).Show();
                    }
                    pr.Dismiss();
                });

                alert.SetNegativeButton("Cancelar", delegate (object senderAlert, DialogClickEventArgs args) {
                });


                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                SelviRel.utils.LiteVersion.MostrarDescargaLite(Activity, "Para poder compartir una jugada");
            }
        }

        /// <summary>
        /// Opens the detail screen for the tapped row. It checks the exact runtime type: a Boleto
        /// or a JugadaEscaneada goes through MostrarDetalles, and anything else is treated as a
        /// JugadaPenya.
        /// </summary>
        void AbrirBoleto(object sender, AdapterView.ItemClickEventArgs e)
        {
            bool encontrado = true;

            Intent detailActivity = new Intent();

            IJugada jugada = myTicketsAdapter[e.Position];

            if (jugada.GetType() == typeof(Boleto))
            {
                MostrarDetalles(ref encontrado, ref detailActivity, jugada);
            }
            else if(jugada.GetType() == typeof(JugadaEscaneada))
            {
                JugadaEscaneada escaneada = (JugadaEscaneada)jugada;
                // A scanned play opens the detail for its inner boleto, so both scanned and
                // purchased tickets reach the same screen.
                MostrarDetalles(ref encontrado, ref detailActivity, escaneada.boleto);
            }
            else
            {
                // A participation always opens MultiDetail, with juegoID 999 and its own id as
                // sorteoID. It skips the game switch in MostrarDetalles.
                JugadaPenya participada = (JugadaPenya)jugada;
                detailActivity = new Intent(Activity, typeof(MultiDetail));
                detailActivity.PutExtra("jugada", JSON.SerializeJSON(participada));
                detailActivity.PutExtra("sorteoID", participada.id.ToString());
                detailActivity.PutExtra("juegoID", 999);
                StartActivityForResult(detailActivity, 4);
            }
            

            
        }

        /// <summary>
        /// Opens MultiDetail only for JuegoId 1, 3, 4, 5, 6, 7, 8 or 11. For any other id,
        /// encontrado becomes false and nothing starts. For example, a ticket with JuegoId 11 sends
        /// its Id as sorteoID, the serialized ticket as jugada, and 11 as juegoID, with request
        /// code 4.
        /// </summary>
        private void MostrarDetalles(ref bool encontrado, ref Intent detailActivity, IJugada jugada)
        {
            Boleto boleto = (Boleto)jugada;
            switch (boleto.JuegoId)
            {
                case 1:
                    detailActivity = new Intent(Activity, typeof(Activities.Detail.MultiDetail));
                    break;
                case 3:
                    detailActivity = new Intent(Activity, typeof(Activities.Detail.MultiDetail));
                    break;
                case 4:
                    detailActivity = new Intent(Activity, typeof(Activities.Detail.MultiDetail));
                    break;
                case 5:
                    detailActivity = new Intent(Activity, typeof(Activities.Detail.MultiDetail));
                    break;
                case 6:
                    detailActivity = new Intent(Activity, typeof(Activities.Detail.MultiDetail));
                    break;
                case 7:
                    detailActivity = new Intent(Activity, typeof(Activities.Detail.MultiDetail));
                    break;
                case 8:
                    detailActivity = new Intent(Activity, typeof(Activities.Detail.MultiDetail));
                    break;
                case 11:
                    detailActivity = new Intent(Activity, typeof(Activities.Detail.MultiDetail));
                    break;
                default:
                    encontrado = false;
                    break;
            }

            // encontrado is still true here only when a case above created the intent.
            if (encontrado)
            {
                detailActivity.PutExtra("sorteoID", boleto.Id.ToString());
                detailActivity.PutExtra("jugada", JSON.SerializeJSON(boleto));
                detailActivity.PutExtra("juegoID", boleto.JuegoId);
                StartActivityForResult(detailActivity, 4);
            }
        }

        /// <summary>
        /// Used as a visibility hook. When this page becomes visible and
        /// RalsaRex.Constants.pagoRealizado is set, the flag is cleared first, so later visibility
        /// changes do not refetch again, and then the purchased list is reloaded.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            if (menuVisible)
            {
                if (RalsaRex.Constants.pagoRealizado)
                {
                    RalsaRex.Constants.pagoRealizado = false;
                    ActualizarCompradasBoletos();
                }
            }
        }

        //El siguiente codigo pertenece al filtro de la vista de Mis Jugadas
        void InitializeFilterValues()
        {
            // Replaces the shared static map with a new one holding all nine keys set to false.
            // Later indexer reads and writes therefore never hit a missing key.
            valoresFiltro = new Dictionary<string, bool>();
            valoresFiltro.Add("bonoloto", false);
            valoresFiltro.Add("primitiva", false);
            valoresFiltro.Add("quiniela", false);
            valoresFiltro.Add("euromillones", false);
            valoresFiltro.Add("gordo", false);
            valoresFiltro.Add("nacional", false);
            valoresFiltro.Add("grupo", false);
            valoresFiltro.Add("abonados", false);
            valoresFiltro.Add("activos", false);

            // Resets each game and status chip to the unselected background with black text. This
            // is skipped before the view exists.
            if (rootView!=null)
            {
                rootView.FindViewById<LinearLayout>(Resource.Id.btnBonolotoMisJugadasFilter).
                    SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                rootView.FindViewById<TextView>(Resource.Id.txtbonolotoMisJugadasFilter).
                    SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                rootView.FindViewById<LinearLayout>(Resource.Id.btnPrimitivaMisJugadasFilter).
                    SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                rootView.FindViewById<TextView>(Resource.Id.txtprimitivaMisJugadasFilter).
                    SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                rootView.FindViewById<LinearLayout>(Resource.Id.btnQuinielaMisJugadasFilter).
                    SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                rootView.FindViewById<TextView>(Resource.Id.txtquinielaMisJugadasFilter).
                    SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                rootView.FindViewById<LinearLayout>(Resource.Id.btnEuromillonesMisJugadasFilter).
                    SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                rootView.FindViewById<TextView>(Resource.Id.txtEuroMillonesMisJugadasFilter).
                    SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                rootView.FindViewById<LinearLayout>(Resource.Id.btnGordoMisJugadasFilter).
                    SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                rootView.FindViewById<TextView>(Resource.Id.ElGordoMisJugadasFilter).
                    SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                rootView.FindViewById<LinearLayout>(Resource.Id.btnLoteriaNacionalMisJugadasFilter).
                    SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                rootView.FindViewById<TextView>(Resource.Id.txtLoteriaNacioanlMisJugadasFilter).
                    SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                rootView.FindViewById<LinearLayout>(Resource.Id.btnMisJugadasCompartidasFilter).
                    SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                rootView.FindViewById<TextView>(Resource.Id.txtMisJugadasCompartidasFilter).
                    SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                rootView.FindViewById<LinearLayout>(Resource.Id.btnMisjugadasAbonadasFilter).
                    SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                rootView.FindViewById<TextView>(Resource.Id.txtMisJugadasAbonadasFilter).
                    SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                rootView.FindViewById<LinearLayout>(Resource.Id.btnMisJugadasActivalFilter).
                    SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                rootView.FindViewById<TextView>(Resource.Id.txtMisJugadasActivalFilter).
                    SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));                
            }
            
        }
        /// <summary>
        /// Applies the status filters. It starts from the Boletos in listaJugadas and keeps only
        /// those matching every selected status: abonados means a non-null Abono with a null
        /// CanceladoEl, grupo means CompartidoConPremio or CompartidoSinPremio is true, and activos
        /// means ApuestaPasada is false.
        /// </summary>
        void FiltroEspeciales()
        {
            // Clears the previous result list before a new list replaces it.
            if (listaJugadasEspeciales != null)
                listaJugadasEspeciales.Clear();

            // This is a copy, so filtering never changes listaJugadas itself. The filters read
            // Boleto fields, so group participations are left out of a filtered list.
            listaJugadasEspeciales = new List<IJugada>(listaJugadas.OfType<Boleto>());

            // In the scanned view, judged by the first element, the start list is rebuilt from
            // each scanned play's boleto, because the filters below cast every element to Boleto.
            if (listaJugadas.Count > 0 && listaJugadas[0] is JugadaEscaneada)
            {
                listaJugadasEspeciales = listaJugadas.Select(j => 
                {
                    
                    // DateTime.Parse uses the current culture and throws FormatException on an
                    // unparseable FechaSorteo. A draw date before today marks that boleto as past,
                    // which the activos filter then excludes.
                    if (DateTime.Parse(((JugadaEscaneada)j).boleto.FechaSorteo) < DateTime.Today)
                        ((JugadaEscaneada)j).boleto.ApuestaPasada = true;
                    return ((JugadaEscaneada)j).boleto; }).ToList<IJugada>();
            }

            if (valoresFiltro["abonados"] && valoresFiltro["grupo"] && valoresFiltro["activos"])
            {
                // All three selected: for example, a ticket with an uncancelled Abono,
                // CompartidoSinPremio true and ApuestaPasada false is kept, while the same ticket
                // with ApuestaPasada true is dropped.
                listaJugadasEspeciales = (listaJugadasEspeciales.Where(j =>
                {
                    if ((((Boleto)j).Abono != null && ((Boleto)j).Abono.CanceladoEl == null) && (((Boleto)j).CompartidoConPremio == true || ((Boleto)j).CompartidoSinPremio == true))
                    {
                        if (!((Boleto)j).ApuestaPasada)
                            return true;
                        else
                            return false;
                    }
                    else return false;
                })).ToList();
            }
            else if (valoresFiltro["abonados"] && valoresFiltro["grupo"])
            {
                // Subscribed and shared, with no check on whether the draw is past.
                listaJugadasEspeciales = (listaJugadasEspeciales.Where(j =>
                {
                    return (((Boleto)j).Abono != null && ((Boleto)j).Abono.CanceladoEl == null)
                    && (((Boleto)j).CompartidoConPremio == true || ((Boleto)j).CompartidoSinPremio == true);
                })).ToList();
            }
            else if (valoresFiltro["abonados"] && valoresFiltro["activos"])
            {
                // Subscribed and not past, whether or not the ticket is shared.
                listaJugadasEspeciales = (listaJugadasEspeciales.Where(j =>
                {
                    return (((Boleto)j).Abono != null && ((Boleto)j).Abono.CanceladoEl == null)
                    && (!((Boleto)j).ApuestaPasada);
                })).ToList();
            }
            else if (valoresFiltro["grupo"] && valoresFiltro["activos"])
            {
                // Shared and not past, whether or not the ticket is subscribed.
                listaJugadasEspeciales = (listaJugadasEspeciales.Where(j =>
                {
                    return (((Boleto)j).CompartidoConPremio == true || ((Boleto)j).CompartidoSinPremio == true)
                    && (!((Boleto)j).ApuestaPasada);
                })).ToList();
            }
            else if (valoresFiltro["grupo"])
            {
                // Shared only. The seven branches cover every non-empty combination of the three
                // flags, and with none selected the list passes through unchanged.
                listaJugadasEspeciales = (listaJugadasEspeciales.Where(j =>
                {
                    return ((Boleto)j).CompartidoConPremio == true || ((Boleto)j).CompartidoSinPremio == true;
                })).ToList();
            }
            else if (valoresFiltro["abonados"])
            {
                // Only tickets with an Abono that has no CanceladoEl.
                listaJugadasEspeciales = (listaJugadasEspeciales.Where(j =>
                {
                    return ((Boleto)j).Abono != null && ((Boleto)j).Abono.CanceladoEl == null;
                })).ToList();
            }
            else if (valoresFiltro["activos"])
            {
                // Only tickets not marked ApuestaPasada.
                listaJugadasEspeciales = (listaJugadasEspeciales.Where(j =>
                {
                    return !((Boleto)j).ApuestaPasada;
                })).ToList();
            }
        }

        /// <summary>
        /// Applies the game filters as a union over listaJugadasEspeciales. Each selected game
        /// appends its matching tickets, so the result is grouped by game until ResultadoFiltro
        /// sorts it again.
        /// </summary>
        void FiltrosGenerales()
        {         
            listaJugadasGenerales = new List<IJugada>();
            // With no game flag set, the result is the status-filtered list itself rather than a
            // copy, and none of the AddRange branches below run.
            if (!valoresFiltro["bonoloto"] && !valoresFiltro["primitiva"] && !valoresFiltro["quiniela"]
                    && !valoresFiltro["euromillones"] && !valoresFiltro["gordo"] && !valoresFiltro["nacional"])
            {
                listaJugadasGenerales = listaJugadasEspeciales;
            }
            if (valoresFiltro["bonoloto"])
            {
                // Game keys map to JuegoId values here: bonoloto 1, primitiva 4, quiniela 11,
                // euromillones 3 and gordo 5.
                listaJugadasGenerales.AddRange((listaJugadasEspeciales.Where(j =>
                    ((Boleto)j).JuegoId == 1
                )).ToList());
            }
            if (valoresFiltro["primitiva"])
            {
                listaJugadasGenerales.AddRange((listaJugadasEspeciales.Where(j =>
                    ((Boleto)j).JuegoId == 4
                )).ToList());
            }
            if (valoresFiltro["quiniela"])
            {
                listaJugadasGenerales.AddRange((listaJugadasEspeciales.Where(j =>
                    ((Boleto)j).JuegoId == 11
                )).ToList());
            }
            if (valoresFiltro["euromillones"])
            {
                listaJugadasGenerales.AddRange((listaJugadasEspeciales.Where(j =>
                    ((Boleto)j).JuegoId == 3
                )).ToList());
            }
            if (valoresFiltro["gordo"])
            {
                listaJugadasGenerales.AddRange((listaJugadasEspeciales.Where(j =>
                    ((Boleto)j).JuegoId == 5
                )).ToList());
            }
            // The nacional key matches three ids: 6, 7 and 8. Selecting nacional with 2 tickets of
            // id 6 and 1 of id 8 adds all 3.
            if (valoresFiltro["nacional"])
            {
                listaJugadasGenerales.AddRange((listaJugadasEspeciales.Where(j =>
                    ((Boleto)j).JuegoId == 6
                )).ToList());
                listaJugadasGenerales.AddRange((listaJugadasEspeciales.Where(j =>
                    ((Boleto)j).JuegoId == 7
                )).ToList());

                listaJugadasGenerales.AddRange((listaJugadasEspeciales.Where(j =>
                    ((Boleto)j).JuegoId == 8
                )).ToList());
            }
        }
        /// <summary>
        /// Runs both filter stages, falls back to the unfiltered list when no flag is set, sorts
        /// newest first, and binds a new adapter. This adapter has none of the action handlers that
        /// DibujarJugadas subscribes.
        /// </summary>
        void ResultadoFiltro()
        {
            FiltroEspeciales();
            FiltrosGenerales();
            // With no flag set, participations are shown too. With any flag set, only Boletos
            // survive FiltroEspeciales.
            if(CheckAllFiltro())
            {
                listaJugadasGenerales = listaJugadas; 
            }
            // Re-sorts because FiltrosGenerales appends game by game. For example, choosing
            // bonoloto and gordo would otherwise list all bonoloto tickets before any gordo
            // ticket.
            listaJugadasGenerales = listaJugadasGenerales.OrderByDescending(jugada => jugada.obtenerFecha()).ToList();
            myTicketsAdapter = new MyTicketsScreenAdapter(this.Activity, listaJugadasGenerales);
            listViewBoletos.Adapter = myTicketsAdapter;

            // Uses the same image choice as DibujarJugadas, so an empty filter result looks the
            // same as an empty view.
            if (listaJugadasGenerales.Count == 0)
            {
                if (_visionEscaneadas)
                    imageSinBoletos.SetImageResource(Resource.Drawable.sin_boletos_escaneados);
                else
                    imageSinBoletos.SetImageResource(Resource.Drawable.mis_escaneados);
                listViewBoletos.Visibility = ViewStates.Gone;
                imageSinBoletos.Visibility = ViewStates.Visible;
            }
            else
            {
                listViewBoletos.Visibility = ViewStates.Visible;
                imageSinBoletos.Visibility = ViewStates.Gone;
            }            
        }

        /// <summary>
        /// True only when all nine flags are false, meaning no filter is selected.
        /// </summary>
        bool CheckAllFiltro()
        {
            if (!valoresFiltro["bonoloto"] && !valoresFiltro["primitiva"] && !valoresFiltro["quiniela"]
                     && !valoresFiltro["euromillones"] && !valoresFiltro["gordo"] && !valoresFiltro["nacional"]
                     && !valoresFiltro["grupo"] && !valoresFiltro["abonados"] && !valoresFiltro["activos"])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles the filter panel. The chips only toggle a flag and restyle themselves; nothing
        /// is refiltered until accept or restore calls ResultadoFiltro.
        /// </summary>
        public void OnClick(View v)
        {
            switch (v.Id)
            {
                // The close icon shows both panel containers, opening the filter panel.
                case Resource.Id.cierraMisJugadasFilter:

                    rootView.FindViewById<LinearLayout>(Resource.Id.btnListaMisJugadasFilter).Visibility = ViewStates.Visible;
                    rootView.FindViewById<LinearLayout>(Resource.Id.btnListaBuscarMisJugadas).Visibility = ViewStates.Visible;
                    break;
                // Each chip flips its flag and sets the selected background with white text, or
                // the plain background with black text.
                case Resource.Id.btnBonolotoMisJugadasFilter:
                    if (valoresFiltro["bonoloto"] == false)
                    {
                        valoresFiltro["bonoloto"] = true;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnBonolotoMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo_selected);
                        rootView.FindViewById<TextView>(Resource.Id.txtbonolotoMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
                    }
                    else
                    {
                        valoresFiltro["bonoloto"] = false;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnBonolotoMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                        rootView.FindViewById<TextView>(Resource.Id.txtbonolotoMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                    }
                    break;
                case Resource.Id.btnPrimitivaMisJugadasFilter:
                    if (valoresFiltro["primitiva"] == false)
                    {
                        valoresFiltro["primitiva"] = true;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnPrimitivaMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo_selected);
                        rootView.FindViewById<TextView>(Resource.Id.txtprimitivaMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
                    }
                    else
                    {
                        valoresFiltro["primitiva"] = false;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnPrimitivaMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                        rootView.FindViewById<TextView>(Resource.Id.txtprimitivaMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                    }
                    break;
                case Resource.Id.btnQuinielaMisJugadasFilter:
                    if (valoresFiltro["quiniela"] == false)
                    {
                        valoresFiltro["quiniela"] = true;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnQuinielaMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo_selected);
                        rootView.FindViewById<TextView>(Resource.Id.txtquinielaMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
                    }
                    else
                    {
                        valoresFiltro["quiniela"] = false;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnQuinielaMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                        rootView.FindViewById<TextView>(Resource.Id.txtquinielaMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                    }
                    break;
                case Resource.Id.btnEuromillonesMisJugadasFilter:
                    if (valoresFiltro["euromillones"] == false)
                    {
                        valoresFiltro["euromillones"] = true;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnEuromillonesMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo_selected);
                        rootView.FindViewById<TextView>(Resource.Id.txtEuroMillonesMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
                    }
                    else
                    {
                        valoresFiltro["euromillones"] = false;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnEuromillonesMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                        rootView.FindViewById<TextView>(Resource.Id.txtEuroMillonesMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                    }
                    break;
                case Resource.Id.btnGordoMisJugadasFilter:
                    if (valoresFiltro["gordo"] == false)
                    {
                        valoresFiltro["gordo"] = true;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnGordoMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo_selected);
                        rootView.FindViewById<TextView>(Resource.Id.ElGordoMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
                    }
                    else
                    {
                        valoresFiltro["gordo"] = false;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnGordoMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                        rootView.FindViewById<TextView>(Resource.Id.ElGordoMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                    }
                    break;
                case Resource.Id.btnLoteriaNacionalMisJugadasFilter:
                    if (valoresFiltro["nacional"] == false)
                    {
                        valoresFiltro["nacional"] = true;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnLoteriaNacionalMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo_selected);
                        rootView.FindViewById<TextView>(Resource.Id.txtLoteriaNacioanlMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
                    }
                    else
                    {
                        valoresFiltro["nacional"] = false;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnLoteriaNacionalMisJugadasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                        rootView.FindViewById<TextView>(Resource.Id.txtLoteriaNacioanlMisJugadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                    }
                    break;
                // The grupo chip also swaps the ticket icon between its selected and plain
                // drawables.
                case Resource.Id.btnMisJugadasCompartidasFilter:
                    if (valoresFiltro["grupo"] == false)
                    {
                        valoresFiltro["grupo"] = true;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnMisJugadasCompartidasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo_selected);
                        rootView.FindViewById<TextView>(Resource.Id.txtMisJugadasCompartidasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
                        rootView.FindViewById<ImageView>(Resource.Id.imageViewTickt).
                            SetImageResource(Resource.Drawable.icono_ticket_selected);

                    }
                    else
                    {
                        valoresFiltro["grupo"] = false;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnMisJugadasCompartidasFilter).
                            SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                        rootView.FindViewById<TextView>(Resource.Id.txtMisJugadasCompartidasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                        rootView.FindViewById<ImageView>(Resource.Id.imageViewTickt).
                            SetImageResource(Resource.Drawable.icono_ticket);

                    }
                    break;
                case Resource.Id.btnMisjugadasAbonadasFilter:
                    if (valoresFiltro["abonados"] == false)
                    {
                        valoresFiltro["abonados"] = true;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnMisjugadasAbonadasFilter).
                       SetBackgroundResource(Resource.Drawable.custom_fondo_redondo_selected);
                        rootView.FindViewById<TextView>(Resource.Id.txtMisJugadasAbonadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));

                    }
                    else
                    {
                        valoresFiltro["abonados"] = false;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnMisjugadasAbonadasFilter).
                        SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                        rootView.FindViewById<TextView>(Resource.Id.txtMisJugadasAbonadasFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));

                    }
                    break;
                // The activos chip also swaps its check icon between checked and unchecked.
                case Resource.Id.btnMisJugadasActivalFilter:
                    if (valoresFiltro["activos"] == false)
                    {
                        valoresFiltro["activos"] = true;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnMisJugadasActivalFilter).
                        SetBackgroundResource(Resource.Drawable.custom_fondo_redondo_selected);
                        rootView.FindViewById<TextView>(Resource.Id.txtMisJugadasActivalFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
                        rootView.FindViewById<ImageView>(Resource.Id.imageViewMisJugadasActivalFilter).
                            SetImageResource(Resource.Drawable.icono_checked_80x80);

                    }
                    else
                    {
                        valoresFiltro["activos"] = false;
                        rootView.FindViewById<LinearLayout>(Resource.Id.btnMisJugadasActivalFilter).
                        SetBackgroundResource(Resource.Drawable.custom_fondo_redondo);
                        rootView.FindViewById<TextView>(Resource.Id.txtMisJugadasActivalFilter).
                            SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                        rootView.FindViewById<ImageView>(Resource.Id.imageViewMisJugadasActivalFilter).
                            SetImageResource(Resource.Drawable.icono_check_80x80);

                    }
                    break;
                // Restore clears every flag, shows the full list through ResultadoFiltro, and
                // hides the panel.
                case Resource.Id.restaurarFiltroMyTickets:
                    InitializeFilterValues();
                    ResultadoFiltro();

                    rootView.FindViewById<LinearLayout>(Resource.Id.btnListaMisJugadasFilter).Visibility = ViewStates.Gone;
                    rootView.FindViewById<LinearLayout>(Resource.Id.btnListaBuscarMisJugadas).Visibility = ViewStates.Gone;
                    break;
                // Accept applies the current flags and hides the panel. The flags stay set until
                // restore or a tab switch resets them.
                case Resource.Id.aceptarFiltroMyTickets:
                    ResultadoFiltro();
                    rootView.FindViewById<LinearLayout>(Resource.Id.btnListaMisJugadasFilter).Visibility = ViewStates.Gone;
                    rootView.FindViewById<LinearLayout>(Resource.Id.btnListaBuscarMisJugadas).Visibility = ViewStates.Gone;
                    break;
                // A tap on the panel container hides the panel without applying the flags.
                case Resource.Id.btnListaMisJugadasFilter:
                    rootView.FindViewById<LinearLayout>(Resource.Id.btnListaMisJugadasFilter).Visibility = ViewStates.Gone;
                    rootView.FindViewById<LinearLayout>(Resource.Id.btnListaBuscarMisJugadas).Visibility = ViewStates.Gone;
                    break;
            }

        }
    }
}
