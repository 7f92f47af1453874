/*
 * Shows the user's balance and recent movements, and lets the user switch between two panels of
 * the balance screen. OnCreateView inflates the layout once and caches it in rootView, wires the
 * click handlers, shows the movements saved on the device, and then calls printScreen. printScreen
 * fetches client data and movements from the service, saves non-empty lists on the device, and
 * fills the list and balance texts. Swipe-refresh and Update re-run printScreen, and Update adds a
 * confirmation dialog for request codes 1 and 2. ChangeLayoutsVisibility flips the panels, with
 * isVisible holding the current state.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Com.OneSignal;
using SelviRel.Activities;
using SelviRel.Adapters;
using SelviRel.utils;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using System;
using System.Collections.Generic;

namespace SelviRel.Fragments
{
    public class BalanceFragment : Android.Support.V4.App.Fragment
    {

        // Our constants
        private const string ARG_SECTION_NUMBER = "section_number";
        /// <summary>
        /// Static, so every instance shares one service, and each OnCreate replaces it with a new
        /// UsuarioService.
        /// </summary>
        private static IUsuarioService _service;
        private SwipeRefreshLayout balanceSwipeRefreshLayout;
        /// <summary>
        /// Replaced by each printScreen call with the service result, which may be null.
        /// </summary>
        private List<Movimientos> movimientosList;
        private ListView listViewMovimientos;
        private View rootView;
        private TextView textBalanceMiSaldo;
        private TextView textBalanceSaldoPremios;
        private TextView textBalanceSaldoTarjeta;
        private ImageView imageSinMovimientos;
        private MovementsScreenAdapter movementsScreenAdapter;

        private Animation animation_up_down;
        private Animation animation_down_up;

        private Button btnInfoSaldo;
        private LinearLayout upper_view;
        private LinearLayout balance_layout;
        private Button btn_arrow_up;
        private Button btn_arrow_down;
        private RelativeLayout relative_balance;

        private TextView textConsultaMovimientos;
        /// <summary>
        /// True while relative_balance is shown and upper_view is hidden. It starts false in
        /// OnCreate and only ChangeLayoutsVisibility flips it.
        /// </summary>
        private bool isVisible;

        /// <summary>
        /// Android re-creates fragments through this public parameterless constructor, so any setup
        /// data has to travel in the Arguments bundle that newInstance fills.
        /// </summary>
        public BalanceFragment()
        {
            //Muy importante que exista un constructor por defecto
        }

        /// <summary>
        /// Stores the section number in the Arguments bundle under ARG_SECTION_NUMBER. Nothing in
        /// this class reads it back.
        /// </summary>
        public static BalanceFragment newInstance(int sectionNumber)
        {
            var fragment = new BalanceFragment();
            Bundle args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            fragment.Arguments = args;

            return fragment;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _service = new UsuarioService();
            movimientosList = new List<Movimientos>();
            // move_up_and_down runs on the up arrow and down_to_up runs on the down arrow;
            // ChangeLayoutsVisibility swaps which one is playing.
            animation_up_down = AnimationUtils.LoadAnimation(Activity.ApplicationContext, Resource.Animation.move_up_and_down);
            animation_down_up = AnimationUtils.LoadAnimation(Activity.ApplicationContext, Resource.Animation.down_to_up);
            isVisible = false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // The view tree is built only once. Later calls return the cached rootView without
            // re-attaching handlers, so clicks and refreshes don't fire twice.
            if (rootView == null)
            {
                rootView = inflater.Inflate(Resource.Layout.screen_balance, container, false);
                balanceSwipeRefreshLayout = rootView.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayoutBalance);
                listViewMovimientos = rootView.FindViewById<ListView>(Resource.Id.listViewMovimientos);
                textBalanceMiSaldo = rootView.FindViewById<TextView>(Resource.Id.textViewBalanceMiSaldo);
                textBalanceSaldoPremios = rootView.FindViewById<TextView>(Resource.Id.textViewBalanceSaldoPremios);
                textBalanceSaldoTarjeta = rootView.FindViewById<TextView>(Resource.Id.textViewBalanceSaldoTarjeta);
                imageSinMovimientos = rootView.FindViewById<ImageView>(Resource.Id.imageMovimientosSinMovimientos);
                btnInfoSaldo = rootView.FindViewById<Button>(Resource.Id.buttonBalanceInfoSaldo);
                upper_view = rootView.FindViewById<LinearLayout>(Resource.Id.upperview);
                balance_layout = rootView.FindViewById<LinearLayout>(Resource.Id.balance_layout);
                btn_arrow_up = rootView.FindViewById<Button>(Resource.Id.btn_arrow_up);
                btn_arrow_down = rootView.FindViewById<Button>(Resource.Id.btn_arrow_down);
                relative_balance = rootView.FindViewById<RelativeLayout>(Resource.Id.relative_balance);
                textConsultaMovimientos = rootView.FindViewById<TextView>(Resource.Id.textViewConsultaMovimientos);

                // All four views share one handler, so tapping any of them toggles the same two
                // panels.
                textConsultaMovimientos.Click += ChangeVisibilityMovements;
                btn_arrow_up.Click += ChangeVisibilityMovements;
                btn_arrow_down.Click += ChangeVisibilityMovements;
                balance_layout.Click += ChangeVisibilityMovements;
                btnInfoSaldo.Click += LaunchInfoTour;

                // isVisible starts false, so the up arrow is the visible one and gets the first
                // animation.
                btn_arrow_up.StartAnimation(animation_up_down);

                // Shows the saved list right away, so the screen is not empty while printScreen
                // waits on the network and later replaces the adapter.
                RecuperarMovimientosBD();

                printScreen();

                balanceSwipeRefreshLayout.Refresh += (a, b) =>
                {
                    printScreen();
                };

                return rootView;
            }
            else
            {
                return rootView;
            }
        }

        public async void printScreen()
        {
            // Constants.cliente is replaced only when the service returns a client. A failed fetch
            // keeps the last known client, and its balance is still shown below.
            var cliente = await _service.GetClientData();
            if (cliente != null)
            {
                RalsaRex.Constants.cliente = await _service.GetClientData();
            }
            movimientosList = await _service.ObtenerMovimientos();

            if (movimientosList != null)
            {
                // An empty list shows the sinUltimosMovimientos image, while a null result shows
                // the movimientos image. Either way the list view is hidden.
                if (movimientosList.Count == 0)
                {
                    imageSinMovimientos.SetImageResource(Resource.Drawable.sinUltimosMovimientos);
                    listViewMovimientos.Visibility = ViewStates.Gone;
                    imageSinMovimientos.Visibility = ViewStates.Visible;

                }
                else
                {

                    // Only non-empty lists are saved, so an empty or failed fetch leaves the
                    // previous saved list for the next RecuperarMovimientosBD.
                    BD.saveMovimientosList(JSON.SerializeJSON(movimientosList), Activity);

                    movementsScreenAdapter = new MovementsScreenAdapter(Activity, movimientosList);
                    listViewMovimientos.Adapter = movementsScreenAdapter;

                    listViewMovimientos.Visibility = ViewStates.Visible;
                    imageSinMovimientos.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                imageSinMovimientos.SetImageResource(Resource.Drawable.movimientos);
                listViewMovimientos.Visibility = ViewStates.Gone;
                imageSinMovimientos.Visibility = ViewStates.Visible;
            }

            // Without saldoAvanzado the three texts keep their previous values. Each amount is its
            // ToString() plus a trailing €, and the two smaller labels break over three lines.
            if (RalsaRex.Constants.cliente != null && RalsaRex.Constants.cliente.saldoAvanzado != null)
            {
                textBalanceMiSaldo.Text = RalsaRex.Constants.cliente.saldoAvanzado.saldo_total.ToString() + '€';
                textBalanceSaldoPremios.Text = "SALDO\nPREMIOS:\n " + RalsaRex.Constants.cliente.saldoAvanzado.saldo_premios.ToString() + '€';
                textBalanceSaldoTarjeta.Text = "SALDO\nTARJETA:\n " + RalsaRex.Constants.cliente.saldoAvanzado.saldo_tarjeta.ToString() + '€';
            }

            // Runs on every path, which also stops the spinner when the call came from
            // OnCreateView or Update rather than from a swipe.
            balanceSwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Loads the list that printScreen saved on the device, if any. It must run after
        /// listViewMovimientos has been found in OnCreateView.
        /// </summary>
        public void RecuperarMovimientosBD()
        {
            if (BD.hasMovimientosListSaved(Activity))
            {
                movementsScreenAdapter = new MovementsScreenAdapter(Activity, BD.getMovimientosList(Activity));
                listViewMovimientos.Adapter = movementsScreenAdapter;
            }
        }

        /// <summary>
        /// printScreen is async void and is not awaited, so the dialog appears while the data is
        /// still loading. Codes other than 1 and 2 only refresh the data.
        /// </summary>
        public void Update(int requestCode)
        {

            bool mostrarDialog = false;
            string title = "";
            string message = "";
            printScreen();
            //Actualizamos los datos en segundo plano
            //Si ha llevado a cabo un cobro:
            if (requestCode == 1)
            {
                title = "Cobro realizado con éxito";
                message = "En unas 48 horas mas o menos lo tendrás en tu cuenta (Esto depende de los bancos).\n ¡¡Nos encanta que os toque!!";
                mostrarDialog = true;
            }
            //Si ha llevado a cabo un ingreso:
            else if (requestCode == 2)
            {
                title = "Ingreso realizado";
                message = "Tu ingreso se ha realizado correctamente.";
                mostrarDialog = true;
            }
            if (mostrarDialog)
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetTitle(title);
                alert.SetMessage(message);
                // The handler does nothing because an AlertDialog dismisses itself when one of its
                // buttons is pressed.
                alert.SetPositiveButton("Aceptar", (senderAlert, args) =>
                {

                });

                Dialog diag = alert.Create();
                diag.Show();
            }
        }

        private void ChangeVisibilityMovements(object sender, EventArgs e)
        {
            ChangeLayoutsVisibility();
        }

        /// <summary>
        /// Opens the InfoTourCoordinator activity from the balance info button.
        /// </summary>
        private void LaunchInfoTour(object sender, EventArgs e)
        {
            Intent intent = new Intent();
            intent = new Intent(Activity, typeof(InfoTourCoordinator));
            StartActivity(intent);
        }

        /// <summary>
        /// Moves between two states: upper_view with the animated up arrow, or relative_balance
        /// with the animated down arrow. Only the visible arrow keeps an animation running, because
        /// the hidden one is cleared.
        /// </summary>
        private void ChangeLayoutsVisibility()
        {
            if (!isVisible)
            {
                upper_view.Visibility = ViewStates.Gone;
                relative_balance.Visibility = ViewStates.Visible;
                btn_arrow_up.Visibility = ViewStates.Gone;
                btn_arrow_down.Visibility = ViewStates.Visible;
                isVisible = true;
                btn_arrow_up.ClearAnimation();
                btn_arrow_down.StartAnimation(animation_down_up);
            }
            else
            {
                upper_view.Visibility = ViewStates.Visible;
                relative_balance.Visibility = ViewStates.Gone;
                btn_arrow_up.Visibility = ViewStates.Visible;
                btn_arrow_down.Visibility = ViewStates.Gone;
                isVisible = false;
                btn_arrow_down.ClearAnimation();
                btn_arrow_up.StartAnimation(animation_up_down);
            }
        }

    }
}
