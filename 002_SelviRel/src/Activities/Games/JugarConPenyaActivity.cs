/*
 * Lists public lottery groups, lets the user pick a group and a number of shares, and sends the
 * purchase either to a top-up screen or to the TPV_Virtual payment screen. OnCreate loads the
 * groups through ActualizarPenyaAsync, which also runs on swipe-to-refresh and gives each new
 * AdapterPenyas this activity. Actualizar stores the chosen group, share count and total in fields
 * that the bottom bar's click handler reads before it calls ComprarPenyaParticipacion. An OK
 * result from a launched screen closes this activity with an OK result tagged with game id 999.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Widget;
using System;
using System.Collections.Generic;
using CalnoNex.BDLocal;
using CalnoNex.Models;
using CalnoNex.Services;
using SelviRel.Adapters;
using SelviRel.utils;
using RalsaRex.Services;
using Android.Content;
using SelviRel.Fragments;
using System.Threading.Tasks;
using Android.Views;
using System.Globalization;

namespace SelviRel.Activities.Games
{
    [Activity(Label = "JugarConPenyaActivity", Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Nosensor)]
    public class JugarConPenyaActivity : BaseActivity
    {
        AdapterPenyas _adapter;
        SwipeRefreshLayout _penyaSwipeRefreshLayout;
        List<PenyaPublica> _penyasList;
        ListView _listViewPenya;
        ProgressDialog _pr;
        public View _root { get; private set; }
        IPenyaPublicaService _penyaPublicaService;
        TextView _ImportePrevioUsuario;
        TextView _SaldoUsuario;
        LinearLayout _CobrarControlesLayout;
        /// <summary>
        /// Share count, chosen group and total are written together, and only by Actualizar;
        /// _importe stays 0 until a group with a positive price is picked.
        /// </summary>
        double _participaciones;
        TextView _txtAviso;
        PenyaPublica elegida;
        double _importe;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_JuegoPenya);
            initToolBar();
            _listViewPenya = FindViewById<ListView>(Resource.Id.ComprarPenyaParticipacion_listaPenyas);
            _CobrarControlesLayout = (LinearLayout) FindViewById(Resource.Id.barrainferior_JuegoPenya);
            _penyaSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.ComprarPenyaParticipacion_penyaSwipeRefreshLayout);
            _txtAviso = (TextView) FindViewById(Resource.Id.ComprarPenyaParticipacion_AvisoListEmpty);
            _txtAviso.Visibility = ViewStates.Gone;
            _pr = new ProgressDialog(this);
            // CargarPenya is async void, so OnCreate goes on to wire the refresh handler and the
            // bottom bar while the first load is still running.
            CargarPenya();
            _penyaSwipeRefreshLayout.Refresh += async (sender, e) =>
            {
                await ActualizarPenyaAsync();
            };
            IniciarBarraInferior();
        }

        private void IniciarBarraInferior()
        {
            _ImportePrevioUsuario = (TextView)FindViewById(Resource.Id.txtPreviousAmount);
            _SaldoUsuario = (TextView)FindViewById(Resource.Id.txtUserAmount);
            // Shows the cached balance from the shared client object; it is not reloaded on this
            // screen.
            _SaldoUsuario.Text = RalsaRex.Constants.cliente.saldoAvanzado.saldo_total.ToString();
            _CobrarControlesLayout.Click += (_, __) =>
            {
                // A non-zero _importe means Actualizar has run, so elegida is already set when
                // ComprarPenyaParticipacion reads its id.
                if(_penyasList.Count != 0 && _importe != 0)
                    ComprarPenyaParticipacion();
            };
        }

        private void ComprarPenyaParticipacion() {
            PenyaPublica penyaSeleccionada = this.elegida;
            // The preview URL embeds the group id and share count as inline JSON; for example,
            // group 12 with 3 shares gives preview?participacion={"grupo_id":12, "unidades":3}.
            var url = RalsaRex.Utils.ApiUtils.ObtenerApiUrl() + "preview?participacion={\"grupo_id\":" + penyaSeleccionada.id.ToString() + ", \"unidades\":" + _participaciones.ToString() + "}";
            var saldo = RalsaRex.Constants.cliente.saldoAvanzado.saldo_total;
            if (saldo < _importe)
            {
                var alerta = new AlertDialog.Builder(this);
                var dialog = alerta.Create();
                dialog.SetTitle("Saldo insuficiente");
                dialog.SetMessage("No tienes saldo suficiente para realizar la jugada. ¿Qué quieres hacer?");
                // Before the top-up screen opens, the pending purchase (price and preview URL) is
                // stored as a basket entry in the local database; request code 1 marks this path.
                dialog.SetButton("Ingresar saldo", async (c, ev) => {
                    Intent i = new Intent(this, typeof(Ingresar));
                    CestaBD cesta = new CestaBD();
                    cesta.precio = _importe;
                    cesta.url = url;
                    RalsaRex.Constants.bdLocal.AgregarCesta(cesta);
                    StartActivityForResult(i, 1);
                });
                dialog.SetButton2("Nada", (c, ev) => { });
                dialog.Show();
                return;
            }

            // Without a birth date the payment screen is not opened; SetBornDate is called
            // instead, and nothing else happens on this tap.
            if (RalsaRex.Constants.cliente.fecha_nacimiento == "" || RalsaRex.Constants.cliente.fecha_nacimiento == null)
            {
                GetBornDate();
            }
            else
            {


                // Request code 2 opens the payment screen with the game tagged as JuegoPenya and
                // id 999, the same id this activity returns on success.
                Intent i = new Intent(this, typeof(TPV_Virtual));
                i.PutExtra("url", url);
                i.PutExtra("titulo", "Resumen compra");
                i.PutExtra("tipo", "JuegoPenya");
                i.PutExtra("juegoID", "999");
                StartActivityForResult(i, 2);
            }

        }
        public void GetBornDate()
        {
            ClienteUtilsAndroid.SetBornDate(this);

        }
        private async void CargarPenya()
        {
            _pr.SetMessage("Cargando...");
            _pr.Show();
            await ActualizarPenyaAsync();
            _pr.Dismiss();
        }

        /// <summary>
        /// Example: precio_participacion "2.50" with 3 shares is parsed with the invariant culture
        /// to 2.5 and gives 7.5, shown as 7.5€. A zero price leaves the label at 0.00€, and the bar
        /// click then does nothing.
        /// </summary>
        public void Actualizar(PenyaPublica penya, int participaciones)
        {
            _ImportePrevioUsuario.Text = "0.00€";
            _participaciones = participaciones;
            this.elegida = penya;
            _importe = double.Parse(penya.precio_participacion, CultureInfo.InvariantCulture) * participaciones;
            if(_importe > 0)
                _ImportePrevioUsuario.Text = _importe.ToString()+"€";
        }

        private async Task ActualizarPenyaAsync()
        {
            _penyaPublicaService = new PenyaPublicaService();
            _penyasList = await _penyaPublicaService.ObtenerGruposDisponiblesAsync();
            // When the service returns null, the empty-list notice is shown and an empty list is
            // used instead, so the adapter and the Count check in the bar's click handler still
            // get a list.
            if (_penyasList == null)
            {
                _txtAviso.Visibility = ViewStates.Visible;
                _penyasList = new List<PenyaPublica>();
            }
            _listViewPenya.Adapter = new AdapterPenyas(_penyasList, this, _listViewPenya,this);
            // Stops the swipe spinner after both a pull-to-refresh and the initial load.
            _penyaSwipeRefreshLayout.Refreshing = false;

        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // requestCode is not checked, so an OK from the top-up screen (1) finishes this
            // activity just like an OK from the payment screen (2).
            if (resultCode == Result.Ok)
            {
                Intent intent_ = new Intent();
                Bundle bundle_ = new Bundle();
                bundle_.PutString("juegoID", "999");
                bundle_.PutString("actividad","compra");
                // put values into bundle     
                intent_.PutExtras(bundle_);
                SetResult(Result.Ok, intent_);
                Finish();
            }
        }        
    }
}
