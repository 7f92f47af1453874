using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using CalnoNex.Models;
using Java.Interop;
using RalsaRex.Models;
using RalsaRex.Services;
using SelviRel.Activities;
using SelviRel.Activities.Detail;
using SelviRel.Activities.Security;
using SelviRel.Fragments;
using SelviRel.utils;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace SelviRel
{
    /// <summary>
    /// Main screen after sign-in: the four tabs (home draws, results, my tickets, balance) in a
    /// pager, the balance pocket in the toolbar, and a menu with the screens the tabs do not open.
    /// Purchases, top-ups and collections started from here come back to OnActivityResult.
    /// </summary>
    [Activity(Label = "MainActivity", Theme = "@style/AppTheme")]
    public class MainActivity : AppCompatActivity
    {
        public static MainActivity mainActivityInstance;

        // Tab positions in the pager.
        private const int TAB_INICIO = 0, TAB_RESULTADOS = 1, TAB_MIS_BOLETOS = 2, TAB_SALDO = 3;

        // Cobrar and Ingresar use the codes BalanceFragment.Update expects (1 collection, 2 top-up).
        private const int REQUEST_COBRAR = 1, REQUEST_INGRESAR = 2, REQUEST_EMPRESA = 5, REQUEST_ESCANER = 7;

        // The ticket's QR code is read by a barcode scanner app, which returns it as SCAN_RESULT.
        private const string ACCION_ESCANER = "com.google.zxing.client.android.SCAN";

        private ViewPager mViewPager;
        private TextView textMoneyPocket;
        private HomeFragment homeFragment;
        private ResultsFragment resultsFragment;
        private MyTicketsFragment myTicketsFragment;
        private BalanceFragment balanceFragment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            mainActivityInstance = this;

            SetContentView(Resource.Layout.activity_main);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            // The saved pocket is shown at once and replaced when the server answers.
            textMoneyPocket = FindViewById<TextView>(Resource.Id.textMoneyPocket);
            textMoneyPocket.Text = UserCredentials.GetMoneyPocket(this);

            mViewPager = FindViewById<ViewPager>(Resource.Id.container);
            setupViewPager(mViewPager);
        }

        /// <summary>
        /// Each time the main screen comes to the front the pocket is read again, and the push the
        /// user opened (SplashActivity keeps its data) is acted on once.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            UpdateAmountPocket();
            AbrirNotificacion();
        }

        /// <summary>
        /// An invitation to a shared ticket opens its detail, which asks to accept or reject it; a
        /// url opens that page.
        /// </summary>
        private void AbrirNotificacion()
        {
            var datos = RalsaRex.Constants.additionalData;
            RalsaRex.Constants.additionalData = null;
            if (datos == null)
                return;

            if (datos.TryGetValue("invitacionID", out object invitacion))
            {
                var detalle = new Intent(this, typeof(MultiDetail));
                detalle.PutExtra("invitacionID", invitacion.ToString());
                if (datos.TryGetValue("jugada", out object jugada))
                    detalle.PutExtra("jugada", jugada.ToString());
                if (datos.TryGetValue("juegoID", out object juego))
                    detalle.PutExtra("juegoID", System.Convert.ToInt32(juego));
                StartActivity(detalle);
            }
            else if (datos.TryGetValue("url", out object url))
            {
                var web = new Intent(this, typeof(WebViewGenerica));
                web.PutExtra("url", url.ToString());
                if (datos.TryGetValue("titulo", out object titulo))
                    web.PutExtra("titulo", titulo.ToString());
                StartActivity(web);
            }
        }

        private void setupViewPager(ViewPager viewPager)
        {
            homeFragment = HomeFragment.newInstance(1);
            resultsFragment = ResultsFragment.newInstance(2);
            myTicketsFragment = MyTicketsFragment.newInstance(3);
            balanceFragment = BalanceFragment.newInstance(4);

            SectionsPagerAdapter adapter = new SectionsPagerAdapter(SupportFragmentManager);
            adapter.addFragment(homeFragment, "Inicio");
            adapter.addFragment(resultsFragment, "Resultados");
            adapter.addFragment(myTicketsFragment, "Mis boletos");
            adapter.addFragment(balanceFragment, "Saldo");

            viewPager.Adapter = adapter;
        }

        [Export("click_tab")]
        public void click_tab(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.tab_inicio:
                    mViewPager.CurrentItem = TAB_INICIO;
                    break;
                case Resource.Id.tab_resultados:
                    mViewPager.CurrentItem = TAB_RESULTADOS;
                    break;
                case Resource.Id.tab_mis_boletos:
                    mViewPager.CurrentItem = TAB_MIS_BOLETOS;
                    break;
                case Resource.Id.tab_saldo:
                    mViewPager.CurrentItem = TAB_SALDO;
                    break;
            }
        }

        /// <summary>
        /// Reads the client's balance again and shows it in the toolbar pocket; the last amount is
        /// kept in the preferences for the next start.
        /// </summary>
        public async void UpdateAmountPocket()
        {
            var cliente = await new UsuarioService().GetClientData();
            if (cliente != null && cliente.saldoAvanzado != null)
            {
                RalsaRex.Constants.cliente = cliente;
                UserCredentials.SaveMoneyPocket(string.Format("{0:0.00} €", cliente.saldoAvanzado.saldo_total), this);
            }
            textMoneyPocket.Text = UserCredentials.GetMoneyPocket(this);
        }

        public void OpenScanner()
        {
            StartActivityForResult(new Intent(ACCION_ESCANER), REQUEST_ESCANER);
        }

        /// <summary>
        /// Checks the scanned code with the server. Errors and undrawn tickets are told in the home
        /// tab's dialog; any ticket read is stored and listed under My tickets, scanned.
        /// </summary>
        private async void EscanearBoleto(string codigo)
        {
            var jugada = (JugadaEscaneada)await new JuegosService().ScanTicket(codigo);
            // The core answers null for a game it cannot read; nothing is shown then.
            if (jugada == null)
                return;
            homeFragment.ShowModalScanner(new Scanner { premio = jugada.premio.ToString(), estado = jugada.estado, mensaje = jugada.mensaje });
            if (jugada.estado != -1)
            {
                mViewPager.CurrentItem = TAB_MIS_BOLETOS;
                myTicketsFragment.ActualizarEscaneadas(jugada);
            }
        }

        /// <summary>
        /// A purchase ("compra") took money and made tickets: My tickets is shown (it reloads on
        /// the payment flag; group plays, game 999, reload at once) and the balance tab reloads;
        /// OnResume then refreshes the pocket. A collection or a top-up shows the balance tab with
        /// its confirmation. The tab is shown first, so that its fragment exists before it is told.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode != Result.Ok || data == null)
                return;

            if (requestCode == REQUEST_ESCANER)
            {
                EscanearBoleto(data.GetStringExtra("SCAN_RESULT"));
                return;
            }

            switch (data.GetStringExtra("actividad"))
            {
                case "compra":
                    mViewPager.CurrentItem = TAB_MIS_BOLETOS;
                    // The balance tab beside it reads its figures again, with no dialog.
                    balanceFragment.Update(0);
                    if (data.GetStringExtra("juegoID") == "999")
                        myTicketsFragment.ActualizarPenyas();
                    break;
                case "Cobrar":
                    mViewPager.CurrentItem = TAB_SALDO;
                    balanceFragment.Update(REQUEST_COBRAR);
                    break;
                case "Ingresar":
                    mViewPager.CurrentItem = TAB_SALDO;
                    balanceFragment.Update(REQUEST_INGRESAR);
                    break;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.main_menu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_escanear:
                    OpenScanner();
                    return true;
                case Resource.Id.menu_ingresar:
                    StartActivityForResult(new Intent(this, typeof(Ingresar)), REQUEST_INGRESAR);
                    return true;
                case Resource.Id.menu_cobrar:
                    StartActivityForResult(new Intent(this, typeof(Cobrar)), REQUEST_COBRAR);
                    return true;
                case Resource.Id.menu_mis_datos:
                    StartActivity(new Intent(this, typeof(MisDatos)));
                    return true;
                case Resource.Id.menu_promociones:
                    StartActivity(new Intent(this, typeof(Promociones)));
                    return true;
                case Resource.Id.menu_empresa:
                    StartActivityForResult(new Intent(this, typeof(EmpresaActivity)), REQUEST_EMPRESA);
                    return true;
                case Resource.Id.menu_quienes_somos:
                    StartActivity(new Intent(this, typeof(QuienesSomos)));
                    return true;
                case Resource.Id.menu_seguridad:
                    // FingerprintAuth shows its on/off checkbox when "activity" is "settings".
                    var seguridad = new Intent(this, typeof(FingerprintAuth));
                    seguridad.PutExtra("activity", "settings");
                    StartActivity(seguridad);
                    return true;
                case Resource.Id.menu_buscar:
                    StartActivity(new Intent(this, typeof(SearchResultActivity)));
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Pager adapter over fragments added in order with their titles; other screens reuse it
        /// for their own pages.
        /// </summary>
        public class SectionsPagerAdapter : FragmentPagerAdapter
        {
            private readonly List<Android.Support.V4.App.Fragment> fragmentList = new List<Android.Support.V4.App.Fragment>();
            private readonly List<string> titleList = new List<string>();

            public SectionsPagerAdapter(Android.Support.V4.App.FragmentManager fm) : base(fm)
            {
            }

            public void addFragment(Android.Support.V4.App.Fragment fragment, string title)
            {
                fragmentList.Add(fragment);
                titleList.Add(title);
            }

            public override int Count
            {
                get { return fragmentList.Count; }
            }

            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                return fragmentList[position];
            }

            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {
                return new Java.Lang.String(titleList[position]);
            }
        }
    }
}
