using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using SelviRel.Activities.Detail.Fragments;
using RalsaRex.Models;
using SelviRel.utils;
using System;
using Syncfusion.Android.Buttons;
using SelviRel.Activities.Settings;
using Android.Support.Design.Widget;
using RalsaRex.Utils;
using RalsaRex.Services;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace SelviRel.Activities.Detail
{
    [Activity(Label = "MultiDetail", Theme = "@style/AppTheme")]
    public class MultiDetail : BaseActivity
    {

        /// <summary>
        /// These are static, so every new MultiDetail replaces the instances used by all others.
        /// </summary>
        static IJuegosService _GameService;
        static IUsuarioService _UsuarioService;

        LinearLayout linear_segmented;
        FrameLayout frame_multidetail_container;
        SfSegmentedControl segmentedControl;

        /// <summary>
        /// sorteoID and invitacionJSON are passed unchanged to the fragments, including the "Error"
        /// sentinel.
        /// </summary>
        string sorteoID;
        string jugadaJSON;
        string invitacionJSON;
        string url;
        int juegoID;

        /// <summary>
        /// move is null until OnCreate finishes loading it. The code after the awaits dereferences
        /// it directly.
        /// </summary>
        Boletos move;
        List<Compartir> invitaciones;
        Resultados result;

        ProgressDialog pr;
        string certificationUrl;
        IMenu menu;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.MultiDetail);
            initToolBar(); //Inicializar página

            _GameService = new JuegosService();
            _UsuarioService = new UsuarioService();

            // A missing extra becomes the string "Error", which is the sentinel checked below; the
            // missing game id falls back to -1.
            sorteoID = this.Intent.GetStringExtra("sorteoID") ?? "Error";
            jugadaJSON = this.Intent.GetStringExtra("jugada") ?? "Error";
            invitacionJSON = this.Intent.GetStringExtra("invitacionID") ?? "Error";
            juegoID = this.Intent.GetIntExtra("juegoID", -1);


            pr = new ProgressDialog(this);
            pr.SetMessage("Cargando jugada...");
            pr.SetCancelable(false);
            pr.Show();

            // Obtenemos el Apuesta
            if (jugadaJSON != "Error")
            {
                move = JSON.DeserializeBoletoJSON(jugadaJSON);
            }
            else
            {
                var jugadas = await _UsuarioService.ObtenerBoletos();
                // Sorting oldest first by Creado_el and then reversing puts the newest ticket
                // first. FirstOrDefault therefore picks the most recent ticket of this game, or
                // null if no ticket has this JuegoId.
                jugadas = jugadas.OrderBy(b => DateTime.Parse(b.Creado_el)).ToList();
                jugadas.Reverse();
                if (jugadas != null && jugadas.Count > 0)
                {
                    move = jugadas.FirstOrDefault(b => b.JuegoId == juegoID);
                    // The ticket is serialized again so that LoadFragment passes the same "jugada"
                    // string as when the ticket came in through the intent.
                    jugadaJSON = JSON.SerializeJSON(move);
                }
            }


            if (move == null)
            {
                pr.Dismiss();
                Toast.MakeText(this, "No se ha encontrado la jugada", ToastLength.Long).Show();
                Finish();
                return;
            }

            // Obtenemos las invitaciones del Apuesta
            invitaciones = await _UsuarioService.ObtenerInvitaciones(move.Id, 10, 0);


            // Obtenemos el Sorteo asociado al Apuesta
            // This stays null while the draw is still open. LoadPrizeChecker depends on that.
            result = await _GameService.ObtenerSorteo(move.simulaciones.SorteoId.ToString());

            // Iniciar página
            linear_segmented = FindViewById<LinearLayout>(Resource.Id.linear_multidetail_segmentedControl);
            frame_multidetail_container = FindViewById<FrameLayout>(Resource.Id.frame_multidetail_container);


            InitializeSegmentedControl();
            // The control must be built by InitializeSegmentedControl before it can be added here.
            linear_segmented.AddView(segmentedControl);
            // The first segment is selected from the start, so its fragment is loaded here.
            LoadFragment();

            // Scanned tickets get a fixed title, and the rest show their id.
            FindViewById<TextView>(Resource.Id.tv_multidetail_herotitle).Text = move.EsEscanedo ? "Jugada escaneada" : "Jugada #" + move.Id;

            // This is not awaited. The url field keeps its earlier value until the request
            // returns, and LoadScannedMove passes whatever it holds at that moment.
            LoadScannedImageUrl(move.Id);
            ShowCertificationDialog();

        }

        /// <summary>
        /// Muestra el mensaje de bienvenida de la sección de detalle de jugada (si es que no se ha visto nunca)
        /// </summary>
        private void ShowCertificationDialog()
        {
            var dialogWasSeen = UserCredentials.GetCertifiedDialogSeen(this);

            if (!dialogWasSeen)
            {

                // The dialog is shown only until "Entendido" is pressed. Since it cannot be
                // cancelled, that press is the only way the seen flag gets saved.
                var builder = new Android.App.AlertDialog.Builder(this);
                var inflater = this.LayoutInflater;

                // Hack to use my own layout inside a dialog and to be able to pass strings in java code :/
                builder.SetView(inflater.Inflate(Resource.Layout.dialog_certified, null));

                builder.SetPositiveButton("Entendido", (senderAlert, args) =>
                {
                    UserCredentials.SaveCertifiedDialogSeen(true, this);
                });
                builder.SetCancelable(false);

                Dialog seenWelcome = builder.Create();
                seenWelcome.Show();

            }
        }



        /// <summary>
        /// Carga la imagen asociada al boleto original (escaneado)
        /// </summary>
        /// <param name="moveId">MoveId.</param>
        private async void LoadScannedImageUrl(int moveId)
        {
            url = await _GameService.ObtenerResguardo(moveId);

            // The URL is fetched first and then blanked, so once the limit has passed the Original
            // tab always gets an empty URL.
            if (CheckIfLimitTimeHasGone())
            {
                url = "";
            }
        }

        /// <summary>
        /// Comprueba si ha prescrito el tiempo de la cesión de derechos de imagen del boleto
        /// </summary>
        /// <returns><c>true</c>, if if limit time has gone was checked, <c>false</c> otherwise.</returns>
        private bool CheckIfLimitTimeHasGone()
        {
            // A missing FechaSorteo falls back to the epoch, so the limit always counts as passed
            // and the image is hidden. Any format other than exact yyyy-MM-dd makes ParseExact
            // throw.
            var sorteoDate = DateTime.ParseExact(move.FechaSorteo != null ? move.FechaSorteo : "1970-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
            var actualDate = DateTime.Now;

            // The draw date is taken at midnight and compared with local now. AddMonths keeps the
            // day of the month, or clamps it to the month's last day. A draw on day 15 is hidden
            // from day 15 three months later. A draw on day 31 is hidden from day 30 when that
            // later month has 30 days.
            if (actualDate >= sorteoDate.AddMonths(3))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inicializa los controles
        /// </summary>
        private void InitializeSegmentedControl()
        {
            segmentedControl = new SfSegmentedControl(this);
            segmentedControl.SelectionTextColor = Android.Graphics.Color.White;
            // There are three segments, and their order must match the indexes in SegmentChanged:
            // 0 for order, 1 for original, 2 for prizes.
            segmentedControl.VisibleSegmentsCount = 3;
            segmentedControl.BackColor = Android.Graphics.Color.Transparent;
            segmentedControl.CornerRadius = 0;
            segmentedControl.DisplayMode = SegmentDisplayMode.Text;
            segmentedControl.BorderColor = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorPrimary));
            segmentedControl.SelectedIndex = 0;
            segmentedControl.FontColor = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorPrimary));
            segmentedControl.SegmentBackgroundColor = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.grayColor));
            segmentedControl.FontSize = 15;
            segmentedControl.SegmentHeight = 40;

            var layoutparams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            layoutparams.SetMargins(40, 30, 40, 10);
            segmentedControl.LayoutParameters = layoutparams;
            segmentedControl.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<SfSegmentItem>()
            {
                new SfSegmentItem() { Text = "Pedido" },
                new SfSegmentItem() { Text = "Original" },
                new SfSegmentItem() { Text = "Premios" }
            };

            // The handler is attached after SelectedIndex is set to 0, so that assignment cannot
            // reach SegmentChanged; OnCreate loads the first segment itself.
            segmentedControl.SelectionChanged += SegmentChanged;

        }

        /// <summary>
        /// Carga el fragmento del detalle verificado, el detalle escaneado o el comprobador,
        /// según el control seleccionado
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event.</param>
        private void SegmentChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (segmentedControl.SelectedIndex)
            {
                case 0:
                    LoadFragment();
                    break;
                case 1:
                    LoadScannedMove();
                    break;
                case 2:
                    LoadPrizeChecker();
                    break;
            }
        }

        /// <summary>
        /// Carga el componente que le corresponde a cada fragmento a partir del id del juego actual
        /// </summary>
        private void LoadFragment()
        {
            Bundle bundle = new Bundle();
            bundle.PutString("sorteoID", sorteoID);
            bundle.PutString("jugada", jugadaJSON);
            bundle.PutString("invitacionID", invitacionJSON);
            // Null lists serialize as the text "null", so the fragment always receives a string.
            bundle.PutString("invitaciones", JsonConvert.SerializeObject(invitaciones));
            bundle.PutString("result", JsonConvert.SerializeObject(result));

            Android.Support.V4.App.Fragment frag = null;

            // Any id not listed here leaves frag null, and then no fragment is loaded.
            switch (juegoID)
            {
                case (int)JuegoUtils.Juegos.Bonoloto:
                    frag = DetailBonolotoFrg.newInstance();
                    break;

                case (int)JuegoUtils.Juegos.Euromillones:
                    frag = DetailEuromillonesFrg.newInstance();
                    break;

                case (int)JuegoUtils.Juegos.Primitiva:
                case (int)JuegoUtils.Juegos.Gordo:
                    // same view as Bonoloto
                    frag = DetailBonolotoFrg.newInstance();
                    break;

                case (int)JuegoUtils.Juegos.EuroDreams:
                    // same view as Bonoloto
                    frag = DetailBonolotoFrg.newInstance();
                    break;

                case (int)JuegoUtils.Juegos.Nacional:
                    // same view as Juego Mixto
                    frag = DetailLoteriaFrg.newInstance();
                    break;

                case (int)JuegoUtils.Juegos.Ninyo:
                    // same view as Juego Mixto
                    frag = DetailLoteriaFrg.newInstance();
                    break;

                case (int)JuegoUtils.Juegos.Navidad:
                    // same view as Juego Mixto
                    frag = DetailLoteriaFrg.newInstance();
                    break;

                case (int)JuegoUtils.Juegos.Quiniela:
                    // same view as Quiniela
                    frag = DetailQuinielaFrg.newInstance();
                    break;

                case (int)JuegoUtils.Juegos.Penya:
                    frag = DetailPenyaJugadaFrg.newInstance();
                    break;
            }

            // cerramos el progress dialog de cargando jugada
            pr.Dismiss();


            if (frag == null)
            {
                return;
            }

            // cargamos los datos
            frag.Arguments = bundle;
            // Replace drops the previous tab's fragment, so only one view occupies the container.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame_multidetail_container, frag).Commit();
        }

        /// <summary>
        /// Carga el boleto escaneado si lo hay, en caso contrario un boleto nulo que se gestiona en Glide
        /// </summary>
        private void LoadScannedMove()
        {
            Android.Support.V4.App.Fragment frag = BoletoOriginalFrg.newInstance();

            Bundle bundle = new Bundle();
            // An empty or null URL is passed as is, and BoletoOriginalFrg shows the no-image
            // state.
            bundle.PutString("url", url);

            frag.Arguments = bundle;

            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame_multidetail_container, frag).Commit();
        }

        /// <summary>
        /// Carga el comprobador de premios en caso de que en el sorteo asociado al boleto se hayan dado los premios
        /// </summary>
        private async void LoadPrizeChecker()
        {
            // The field is replaced, so the OnCreate dialog can no longer be dismissed through pr.
            pr = new ProgressDialog(this);
            pr.SetMessage("Cargando comprobador avanzado...");
            pr.SetCancelable(false);
            pr.Show();

            // This local hides the static _UsuarioService field of the same name.
            IUsuarioService _UsuarioService = new UsuarioService();
            var jugada = await _UsuarioService.ObtenerBoletoComprobadorAvanzado(sorteoID);


            pr.Dismiss();

            // All four conditions are required: a ticket, a closed draw (result), at least one
            // bet, and checker data. Missing any one of them leads to the fallback branch.
            if ((jugada != null) && (result != null) && ((jugada.Apuestas != null) && jugada.Apuestas.Count > 0) && (jugada.Comprobador != null))
            {
                Bundle bundle = new Bundle();
                bundle.PutString("sorteoID", sorteoID);
                bundle.PutString("jugada", JsonConvert.SerializeObject(jugada));
                bundle.PutString("invitacionID", invitacionJSON);
                // The prize checker gets the game id as an int, while the other fragments get only
                // strings.
                bundle.PutInt("juegoID", juegoID);
                bundle.PutString("result", JsonConvert.SerializeObject(result));

                Android.Support.V4.App.Fragment frag = PrizeCheckerFrg.newInstance();

                frag.Arguments = bundle;

                SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame_multidetail_container, frag).Commit();
            }
            else
            {
                // te mando de vuelta
                segmentedControl.SelectedIndex = 0;

                // A null result is read as a draw that has not closed yet. Every other failure
                // gets the generic message.
                var msg = result == null ? "El sorteo todavía no se ha cerrado" : "El comprobador no está disponible para esta jugada";

                Toast.MakeText(this, msg, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Carga el layout de menú
        /// </summary>
        /// <returns><c>true</c>, if create options menu was oned, <c>false</c> otherwise.</returns>
        /// <param name="menu">Menu.</param>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The menu is kept because CheckBlockchainCertification finishes asynchronously and
            // changes the icon after this method has returned.
            this.menu = menu;
            MenuInflater.Inflate(Resource.Menu.app_menu, menu);

            // This is not awaited, so the menu shows with the default icon until the check
            // completes.
            CheckBlockchainCertification();

            return true;
        }

        /// <summary>
        /// Controla las opciones del menú
        /// </summary>
        /// <returns><c>true</c>, if options item selected was oned, <c>false</c> otherwise.</returns>
        /// <param name="item">Item.</param>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_blockchain:
                    OpenCertification();
                    return true;
                case Resource.Id.action_compartir:
                    // Sharing with friends starts from the ticket this screen shows.
                    var compartir = new Intent(this, typeof(CompartirPrevio));
                    compartir.PutExtra("jugada", jugadaJSON);
                    StartActivity(compartir);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Comprueba si el boleto actual está certificado por Blockchain
        /// </summary>
        private async void CheckBlockchainCertification()
        {
            // Without a ticket the URL stays null, and OpenCertification then reports that the
            // ticket is not certified.
            certificationUrl = (move != null) ? await _GameService.CheckBlockchainCertification(move.Id) : null;
            if (!string.IsNullOrEmpty(certificationUrl))
            {
                // This assumes the blockchain action is the first item in app_menu.
                menu.GetItem(0).SetIcon(GetDrawable(Resource.Drawable.certificado2));
            }
        }

        /// <summary>
        /// Abre la URL de certificación en una vista web
        /// </summary>
        private void OpenCertification()
        {
            // Null and empty are treated alike, as not certified yet.
            if (!string.IsNullOrEmpty(certificationUrl))
            {
                // The substring keeps the slash. A URL ending in "/old" gives "/old", and one
                // ending in "/buffer" gives "/buffer". Any other ending is treated as a PDF link.
                var lastParam = certificationUrl.Substring(certificationUrl.LastIndexOf("/"));

                switch (lastParam)
                {
                    case "/old":
                        Toast.MakeText(this, "El boleto está caducado.", ToastLength.Long).Show();
                        break;
                    case "/buffer":
                        Toast.MakeText(this, "La certificación está siendo procesada.", ToastLength.Long).Show();
                        break;
                    default:
                        // The full URL is passed on, not only the last segment.
                        var intent = new Intent(this, typeof(PdfViewer));
                        intent.PutExtra("url", certificationUrl);
                        intent.PutExtra("titulo", "Certificación Blockchain");
                        StartActivity(intent);
                        break;
                }
            }
            else
            {
                Toast.MakeText(this, "Su jugada no ha sido certificada todavía.", ToastLength.Long).Show();
            }
        }

    }
}
