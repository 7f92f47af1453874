/*
 * Drives an eight-board Quiniela betting screen: it loads one draw from the games service, shows
 * one CasillasQuiniela fragment per board in a ViewPager, and keeps each board's picks in its own
 * 14-entry string list in this activity. Every tap handler dispatches on the pager's current page
 * to the matching list and fragment, toggles a pick, and then recomputes the total through
 * GetPrice. The two Pleno al 15 picks live only on the first board. click_jugar turns the complete
 * boards into a JSON preview URL and hands it either to the payment screen or to the local basket,
 * depending on the stored client's balance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CalnoNex.BDLocal;
using CalnoNex.Utils;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using static SelviRel.MainActivity;
using static Android.Gms.Common.Apis.GoogleApiClient;
using static Android.Views.View;
using static Android.Support.V4.View.ViewPager;
using SelviRel.Adapters;

namespace SelviRel.Activities
{
    /// <summary>
    /// The index-based switches all assume that pager page N holds board N+1, which follows from
    /// the order of addFragment calls in setupViewPager.
    /// </summary>
    [Activity(Label = "TableroQuiniela", Theme = "@style/AppTheme")]
    public class TableroQuiniela : BaseActivity
    {
        /// <summary>
        /// Shows the running price; it reads 0€ until both Pleno al 15 picks are set, even when
        /// PrecioTotal is higher.
        /// </summary>
        TextView Importe;
        ViewPager mViewPager;
        /// <summary>
        /// Sum of precio1..precio8, rewritten by every GetPrice call and used by click_jugar for
        /// both validation and the JSON price.
        /// </summary>
        double PrecioTotal;
        double precio1;
        double precio2;
        double precio3;
        double precio4;
        double precio5;
        double precio6;
        double precio7;
        double precio8;
        /// <summary>
        /// Selected button texts for the two Pleno al 15 rows; an empty string means nothing is
        /// chosen.
        /// </summary>
        String pleno1;
        String pleno2;
        /// <summary>
        /// Each list holds one entry per match row (14 rows, indexes 0–13), containing the text of
        /// the selected button or "" when the row is empty.
        /// </summary>
        List<String> tablero1List;
        List<String> tablero2List;
        List<String> tablero3List;
        List<String> tablero4List;
        List<String> tablero5List;
        List<String> tablero6List;
        List<String> tablero7List;
        List<String> tablero8List;
        /// <summary>
        /// Static, so every instance of this activity shares the service that OnCreate replaces.
        /// </summary>
        static IJuegosService _service;
        Juegos quiniela;
        TextView Apuesta;
        ImageView ApuestaIMG;
        Android.Support.V7.Widget.Toolbar toolbar;
        /// <summary>
        /// Preview URL built by click_jugar, then read by CheckMoney for either the payment screen
        /// or the basket entry.
        /// </summary>
        String url;

        /// <summary>
        /// Fragments are created lazily in setupViewPager and reused afterwards; the handlers reach
        /// their button collections and reset methods through these fields.
        /// </summary>
        CasillasQuiniela tablero1Fragment;
        CasillasQuiniela tablero2Fragment;
        CasillasQuiniela tablero3Fragment;
        CasillasQuiniela tablero4Fragment;
        CasillasQuiniela tablero5Fragment;
        CasillasQuiniela tablero6Fragment;
        CasillasQuiniela tablero7Fragment;
        CasillasQuiniela tablero8Fragment;

        /// <summary>
        /// Declared async void so the draw can be awaited on the UI thread; the pager is only wired
        /// up after the await, so the fragments always receive the loaded quiniela.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // Create your application here
            this.SetContentView(SelviRel.Resource.Layout.tablero_quiniela);
            initToolBar();
            Importe = FindViewById<TextView>(SelviRel.Resource.Id.Importe);
            mViewPager = FindViewById<ViewPager>(Resource.Id.viewPager);
            Apuesta = FindViewById<TextView>(Resource.Id.apuesta);
            ApuestaIMG = FindViewById<ImageView>(Resource.Id.imageView1);
            

            // All boards start with every row empty; GetPrice counts non-empty entries, so the
            // initial total is zero.
            tablero1List = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            tablero2List = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            tablero3List = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            tablero4List = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            tablero5List = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            tablero6List = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            tablero7List = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            tablero8List = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            // Empty plenos keep the displayed importe at 0€ and block click_jugar until both are
            // chosen.
            pleno1 = pleno2 = "";


            PrecioTotal = 0;
            Importe.Text = PrecioTotal.ToString() + "€";
            // When the "sorteoID" extra is missing, the literal "Error" is passed on to the
            // service as the draw id.
            var sorteoString = Intent.GetStringExtra("sorteoID") ?? "Error";
            _service = new JuegosService();
            var pr = new ProgressDialog(this);
            pr.SetMessage("Obteniendo jornada");
            pr.SetCancelable(false);
            pr.Show();
            // The non-cancelable dialog keeps the user from touching the screen while the draw is
            // fetched, and it is dismissed once the call returns.
            quiniela = await _service.ObtenerJornadaQuiniela(sorteoString);
            pr.Dismiss();
            // quiniela.fecha is used later in the JSON, so this activity relies on the draw being
            // assigned before any board can be played.
            setupViewPager(mViewPager);
            // Keeps the header text and image in step with the page, e.g. CurrentItem 2 shows
            // "Apuesta 3" with the Apuesta_3 drawable.
            mViewPager.PageSelected += delegate {
                Apuesta.Text = "Apuesta " + (mViewPager.CurrentItem + 1);
                switch (mViewPager.CurrentItem) {
                    case 0:
                        ApuestaIMG.SetImageResource(Resource.Drawable.Apuesta_1);
                        break;
                    case 1:
                        ApuestaIMG.SetImageResource(Resource.Drawable.Apuesta_2);
                        break;
                    case 2:
                        ApuestaIMG.SetImageResource(Resource.Drawable.Apuesta_3);
                        break;
                    case 3:
                        ApuestaIMG.SetImageResource(Resource.Drawable.Apuesta_4);
                        break;
                    case 4:
                        ApuestaIMG.SetImageResource(Resource.Drawable.Apuesta_5);
                        break;
                    case 5:
                        ApuestaIMG.SetImageResource(Resource.Drawable.Apuesta_6);
                        break;
                    case 6:
                        ApuestaIMG.SetImageResource(Resource.Drawable.Apuesta_7);
                        break;
                    case 7:
                        ApuestaIMG.SetImageResource(Resource.Drawable.Apuesta_8);
                        break;
                }
            };
        }

        /// <summary>
        /// Builds the pager adapter; the order of addFragment calls fixes the page index of each
        /// board, and every CurrentItem switch in this class depends on that order.
        /// </summary>
        private void setupViewPager(ViewPager viewPager)
        {
            // The null checks keep existing fragments if the method runs again, so their
            // selections survive.
            if (tablero1Fragment == null)
            {
                tablero1Fragment = CasillasQuiniela.newInstance(1, quiniela);
            }
            if (tablero2Fragment == null)
            {
                tablero2Fragment = CasillasQuiniela.newInstance(2, quiniela);
            }
            if (tablero3Fragment == null)
            {
                tablero3Fragment = CasillasQuiniela.newInstance(3, quiniela);
            }
            if (tablero4Fragment == null)
            {
                tablero4Fragment = CasillasQuiniela.newInstance(4, quiniela);
            }
            if (tablero5Fragment == null)
            {
                tablero5Fragment = CasillasQuiniela.newInstance(5, quiniela);
            }
            if (tablero6Fragment == null)
            {
                tablero6Fragment = CasillasQuiniela.newInstance(6, quiniela);
            }
            if (tablero7Fragment == null)
            {
                tablero7Fragment = CasillasQuiniela.newInstance(7, quiniela);
            }
            if (tablero8Fragment == null)
            {
                tablero8Fragment = CasillasQuiniela.newInstance(8, quiniela);
            }

            // Reuses MainActivity's pager adapter with the support fragment manager; the titles
            // only label the pages.
            var adapter = new SelviRel.MainActivity.SectionsPagerAdapter(SupportFragmentManager);
            adapter.addFragment(tablero1Fragment, "Apuesta 1");
            adapter.addFragment(tablero2Fragment, "Apuesta 2");
            adapter.addFragment(tablero3Fragment, "Apuesta 3");
            adapter.addFragment(tablero4Fragment, "Apuesta 4");
            adapter.addFragment(tablero5Fragment, "Apuesta 5");
            adapter.addFragment(tablero6Fragment, "Apuesta 6");
            adapter.addFragment(tablero7Fragment, "Apuesta 7");
            adapter.addFragment(tablero8Fragment, "Apuesta 8");
            viewPager.Adapter = adapter;
        }

        /// <summary>
        /// Exported so the layout's onClick attribute can call it by name. It validates the total
        /// and the plenos, builds the bet JSON, and then moves on to the birth-date check or the
        /// balance check.
        /// </summary>
        [Java.Interop.Export("click_jugar")]
        public void click_jugar(View v)
        {
            // At least 1.5 is required here; lower totals fall into the message branches further
            // down.
            if (PrecioTotal >= 1.5)
            {
                // Both Pleno al 15 picks must be present before anything is built.
                if (pleno1 != "" && pleno2 != "" && PrecioTotal > 0)
                {
                    // Joins a board's picks with "," so that, once wrapped in quotes below,
                    // ["1","X","2"] becomes the JSON array body "1","X","2".
                    var t1 = string.Join("\",\"", tablero1List.ToArray());
                    var t2 = string.Join("\",\"", tablero2List.ToArray());
                    var t3 = string.Join("\",\"", tablero3List.ToArray());
                    var t4 = string.Join("\",\"", tablero4List.ToArray());
                    var t5 = string.Join("\",\"", tablero5List.ToArray());
                    var t6 = string.Join("\",\"", tablero6List.ToArray());
                    var t7 = string.Join("\",\"", tablero7List.ToArray());
                    var t8 = string.Join("\",\"", tablero8List.ToArray());
                    List<string> listaTab = new List<string>();
                    // Only fully filled boards, with no empty row, are sent as bets. Partly filled
                    // boards are left out of the JSON, although GetPrice still priced them.
                    if (!tablero1List.Contains(""))
                    {
                        listaTab.Add(t1);
                    }
                    if (!tablero2List.Contains(""))
                    {
                        listaTab.Add(t2);
                    }
                    if (!tablero3List.Contains(""))
                    {
                        listaTab.Add(t3);
                    }
                    if (!tablero4List.Contains(""))
                    {
                        listaTab.Add(t4);
                    }
                    if (!tablero5List.Contains(""))
                    {
                        listaTab.Add(t5);
                    }
                    if (!tablero6List.Contains(""))
                    {
                        listaTab.Add(t6);
                    }
                    if (!tablero7List.Contains(""))
                    {
                        listaTab.Add(t7);
                    }
                    if (!tablero8List.Contains(""))
                    {
                        listaTab.Add(t8);
                    }
                    // double.ToString follows the device culture, so 1.5 can come out as "1,5";
                    // the replacement keeps it a valid JSON number ("1.5").
                    var precio = PrecioTotal.ToString().Replace(',', '.');
                    // Game id 11 is hard-coded and matches the "juegoID" returned in
                    // OnActivityResult; the draw is identified by quiniela.fecha.
                    var jugadaJSON = "{\"juego_id\":11 ," +
                        "\"sorteos\":[\"" + quiniela.fecha + "\"]," +
                        "\"precio\":" + precio + ",\"abono\":false, " +
                        "\"pleno_15\":[\"" + pleno1 + "\",\"" + pleno2 + "\"]," +
                        "\"apuestas\":[";
                    // Each complete board becomes {"numeros":[...]}, with a comma between entries
                    // but not after the last one.
                    for (int i = 0; i < listaTab.Count; i++)
                    {
                        jugadaJSON = jugadaJSON + "{\"numeros\":[\"" + listaTab[i] + "\"]}";
                        if ((listaTab.Count - 1) != i)
                        {
                            jugadaJSON += ",";
                        }
                    }
                    jugadaJSON += "]}";
                    // The JSON is wrapped in a one-element array and appended as the jugadas query
                    // parameter of the preview endpoint.
                    url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[" + jugadaJSON + "]";
                    // A client without a birth date is sent to ClienteUtilsAndroid.SetBornDate
                    // instead of paying, and CheckMoney is not reached on this tap.
                    if (Constants.cliente.fecha_nacimiento == "" || Constants.cliente.fecha_nacimiento == null)
                    {
                        ClienteUtilsAndroid.SetBornDate(this);
                    }
                    else
                    {
                        CheckMoney(PrecioTotal);
                    }
                }
                else
                {
                    // Reached when the total is high enough but one or both plenos are empty.
                    Toast.MakeText(this, "El pleno al 15 es necesario para completar la apuesta ;)", ToastLength.Long).Show();
                }
            }
            else if (PrecioTotal == 0)
            {
                // A zero total means no row on any board has a pick.
                Toast.MakeText(this, "No se ha completado ninguna apuesta", ToastLength.Long).Show();
            }
            else if (PrecioTotal == 0.75)
            {
                // Only an exact total of 0.75 gets the minimum-bets message.
                Toast.MakeText(this, "El mínimo son dos apuestas ;)", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Compares the client's total balance with the bet price. If the balance is short, the
        /// user can save the preview URL to the local basket and go to top up. Otherwise the
        /// payment screen opens with request code 2.
        /// </summary>
        private void CheckMoney(double cantidad_actual)
        {
            // Strictly less than: a balance equal to the price goes on to payment.
            if (Constants.cliente.saldoAvanzado.saldo_total < cantidad_actual)
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                builder.SetTitle("Saldo insuficiente");
                builder.SetMessage("No tienes saldo suficiente para realizar la jugada. ¿Qué quieres hacer?");
                // Saves the preview URL as a CestaBD entry in the local database before opening
                // Ingresar, so the bet can be picked up later.
                builder.SetPositiveButton("Ingresar saldo", (senderAlert, args) =>
                {
                    CestaBD bd = new CestaBD
                    {
                        url = url
                    };
                    Constants.bdLocal.AgregarCesta(bd);
                    Intent intent = new Intent(this, typeof(Ingresar));
                    StartActivity(intent);
                });
                // Just closes the dialog, leaving the boards as they are.
                builder.SetNegativeButton("Nada", (senderAlert, args) =>
                {
                    return;
                });
                Dialog dialog = builder.Create();
                dialog.Show();
            }
            else
            {
                // TPV_Virtual gets the preview URL and a title; its result comes back through
                // OnActivityResult with request code 2.
                Intent myIntent = new Intent(this, typeof(TPV_Virtual));
                myIntent.PutExtra("url", url);
                myIntent.PutExtra("titulo", "Resumen compra");
                StartActivityForResult(myIntent, 2);
            }
         }

         /// <summary>
         /// Exported click handler that fills the visible board at random through doAleatorio.
         /// </summary>
         [Java.Interop.Export("click_aleatorio")]
         public void click_aleatorio(View v)
         {
            switch (mViewPager.CurrentItem)
            {
                case 0:
                    doAleatorio(tablero1List, tablero1Fragment);
                    break;
                case 1:
                    doAleatorio(tablero2List, tablero2Fragment);
                    break;
                case 2:
                    doAleatorio(tablero3List, tablero3Fragment); 
                    break;
                case 3:
                    doAleatorio(tablero4List, tablero4Fragment);
                    break;
                case 4:
                    doAleatorio(tablero5List, tablero5Fragment);
                    break;
                case 5:
                    doAleatorio(tablero6List, tablero6Fragment);
                    break;
                case 6:
                    doAleatorio(tablero7List, tablero7Fragment);
                    break;
                case 7:
                    doAleatorio(tablero8List, tablero8Fragment);
                    break;
            }
        }

        /// <summary>
        /// Clears the board and then clicks one random button in every row, through the same path a
        /// user tap takes, so the list, the styling and the price stay consistent.
        /// </summary>
        public void doAleatorio(List<string> lista, CasillasQuiniela fragment)
        {
            List<int> list = TableroUtils.BonolotoPrimitivaAleatorio(6);
            doBorrar(lista, fragment);
            Random rnd = new Random();
            // Buttons are assumed to be laid out three per row in botonesNumeros, so row i takes
            // index i*3 to i*3+2 (Next's upper bound is exclusive); for example, row 4 picks from
            // 12, 13 or 14.
            for (int i = 0; i < lista.Count; i++)
            {
                var inicio = i * 3;
                var fin = inicio + 3;
                // Since doBorrar emptied the row, the click always selects rather than toggles
                // off.
                Android.Views.View vista = fragment.botonesNumeros.ElementAt(rnd.Next(inicio, fin));
                click_casilla(vista, i);
            }
            // Plenos exist only on the first board, so they are randomized only when that page is
            // showing.
            if (mViewPager.CurrentItem == 0)
            {
                // The pleno buttons are taken as the first four for pleno 1 and the next four for
                // pleno 2.
                click_casilla_pleno_1(fragment.botonesPleno.ElementAt(rnd.Next(0, 4)));
                click_casilla_pleno_2(fragment.botonesPleno.ElementAt(rnd.Next(4, 8)));
            }
        }

        /// <summary>
        /// Exported handler that clears the visible board and then refreshes the price.
        /// </summary>
        [Java.Interop.Export("click_borrar")]
        public void click_borrar(View v)
        {
            switch (mViewPager.CurrentItem)
            {
                case 0:
                    doBorrar(tablero1List, tablero1Fragment);
                    break;
                case 1:
                    doBorrar(tablero2List, tablero2Fragment);
                    break;
                case 2:
                    doBorrar(tablero3List, tablero3Fragment);
                    break;
                case 3:
                    doBorrar(tablero4List, tablero4Fragment);
                    break;
                case 4:
                    doBorrar(tablero5List, tablero5Fragment);
                    break;
                case 5:
                    doBorrar(tablero6List, tablero6Fragment);
                    break;
                case 6:
                    doBorrar(tablero7List, tablero7Fragment);
                    break;
                case 7:
                    doBorrar(tablero8List, tablero8Fragment);
                    break;
            }

            // doBorrar does not recompute the price by itself, so the total is refreshed here.
            GetPrice();
        }

        /// <summary>
        /// Empties the fragment's buttons and the board's list; on the first page it also clears
        /// both pleno rows and their values. The pleno reset looks at the current page rather than
        /// the fragment passed in.
        /// </summary>
        public void doBorrar(List<string> lista, CasillasQuiniela fragment)
        {
            // The fragment resets the visuals; the list entries below are the state that GetPrice
            // and click_jugar read.
            fragment.clearTablero();
            for (int i = 0; i < lista.Count; i++)
            {
                lista[i] = "";
            }
            if (mViewPager.CurrentItem == 0)
            {
                tablero1Fragment.resetFilaPleno(0);
                tablero1Fragment.resetFilaPleno(1);
                pleno1 = "";
                pleno2 = "";
            }
        }

        /// <summary>
        /// Toggles pleno 1: tapping the selected button clears it, while tapping another button
        /// clears the row on the first board and selects the new one.
        /// </summary>
        [Java.Interop.Export("click_casilla_pleno_1")]
        public void click_casilla_pleno_1(Android.Views.View v)
        {


            Button btn = v as Button;
            // Buttons are matched by their text, so the selection is recognized by label rather
            // than by view.
            if (pleno1 == btn.Text)
            {
                pleno1 = "";
                btn.SetBackgroundResource(Resource.Drawable.item_casilla);
                btn.SetTextColor(Color.Rgb(201, 23, 42));
            }
            else
            {
                // Clears row 0 of the pleno buttons so only one stays highlighted.
                tablero1Fragment.resetFilaPleno(0);
                pleno1 = btn.Text;
                btn.SetBackgroundResource(Resource.Drawable.item_casilla_selected);
                btn.SetTextColor(Color.White);
               
            }

            GetPrice();
        }

        /// <summary>
        /// Same toggle as click_casilla_pleno_1, applied to the second pleno row (row 1) and to
        /// pleno2.
        /// </summary>
        [Java.Interop.Export("click_casilla_pleno_2")]
        public void click_casilla_pleno_2(View v)
        {
            Button btn = v as Button;
            if (pleno2 == btn.Text)
            {
                pleno2 = "";
                btn.SetBackgroundResource(Resource.Drawable.item_casilla);
                btn.SetTextColor(Color.Rgb(201, 23, 42));
            }
            else
            {
                // Clears row 1 of the pleno buttons before the new button is highlighted.
                tablero1Fragment.resetFilaPleno(1);
                pleno2 = btn.Text;
                btn.SetBackgroundResource(Resource.Drawable.item_casilla_selected);
                btn.SetTextColor(Color.White);
               
            }
            GetPrice();
        }

        /// <summary>
        /// click_casilla_1 to click_casilla_14 are layout entry points that map match rows 1–14 to
        /// list indexes 0–13.
        /// </summary>
        [Java.Interop.Export("click_casilla_1")]
        public void click_casilla_1(View v)
        {
            Button btn = v as Button;
            click_casilla(btn, 0);
        }

        [Java.Interop.Export("click_casilla_2")]
        public void click_casilla_2(View v)
        {
            Button btn = v as Button;
            click_casilla(btn, 1);
        }

        [Java.Interop.Export("click_casilla_3")]
        public void click_casilla_3(View v)
        {
            Button btn = v as Button;
            click_casilla(btn, 2);
        }

        [Java.Interop.Export("click_casilla_4")]
        public void click_casilla_4(View v)
        {
            Button btn = v as Button;
            click_casilla(btn, 3);
        }

        [Java.Interop.Export("click_casilla_5")]
        public void click_casilla_5(View v)
        {
            Button btn = v as Button;
            click_casilla(btn, 4);
        }

        [Java.Interop.Export("click_casilla_6")]
        public void click_casilla_6(View v)
        {
            Button btn = v as Button;
            click_casilla(btn, 5);
        }

        [Java.Interop.Export("click_casilla_7")]
        public void click_casilla_7(View v)
        {
            Button btn = v as Button;
            click_casilla(btn, 6);
        }

        [Java.Interop.Export("click_casilla_8")]
        public void click_casilla_8(View v)
        {
            Button btn = v as Button;
            click_casilla(btn, 7);
        }

        [Java.Interop.Export("click_casilla_9")]
        public void click_casilla_9(View v)
        {
            Button btn = v as Button;
            click_casilla(btn, 8);
        }

        [Java.Interop.Export("click_casilla_10")]
        public void click_casilla_10(View v)
        {
            Button btn = v as Button;
            click_casilla(btn, 9);
        }

        [Java.Interop.Export("click_casilla_11")]
        public void click_casilla_11(View v)
        {
            Button btn = v as Button;

            click_casilla(btn, 10);
        }

        [Java.Interop.Export("click_casilla_12")]
        public void click_casilla_12(Android.Views.View v)
        {
            Button btn = v as Button;
            click_casilla(btn, 11);
        }

        [Java.Interop.Export("click_casilla_13")]
        public void click_casilla_13(View v)
        {

            Button btn = v as Button;

            click_casilla(btn, 12);
        }

        [Java.Interop.Export("click_casilla_14")]
        public void click_casilla_14(View v)
        {

            Button btn = v as Button;
            click_casilla(btn, 13);
        }

        /// <summary>
        /// Routes a row tap to the list and fragment of the visible page; doAleatorio also uses it,
        /// so random and manual picks share one path.
        /// </summary>
        public void click_casilla(View v, int fila)
        {
            Button btn = v as Button;
            // Page indexes 0–7 match boards 1–8; any other index changes nothing apart from the
            // price refresh.
            switch (mViewPager.CurrentItem)
            {
                case 0:
                    doCasilla(tablero1List, btn, 1, fila, tablero1Fragment);
                    break;
                case 1:
                    doCasilla(tablero2List, btn, 2, fila, tablero2Fragment);
                    break;
                case 2:
                    doCasilla(tablero3List, btn, 3, fila, tablero3Fragment);
                    break;
                case 3:
                    doCasilla(tablero4List, btn, 4, fila, tablero4Fragment);
                    break;
                case 4:
                    doCasilla(tablero5List, btn, 5, fila, tablero5Fragment);
                    break;
                case 5:
                    doCasilla(tablero6List, btn, 6, fila, tablero6Fragment);
                    break;
                case 6:
                    doCasilla(tablero7List, btn, 7, fila, tablero7Fragment);
                    break;
                case 7:
                    doCasilla(tablero8List, btn, 8, fila, tablero8Fragment);
                    break;
            }
            GetPrice();
        }

        /// <summary>
        /// Keeps at most one pick per row: tapping the current pick clears it, while tapping
        /// another button clears the row and stores the new text. The pos argument is not read.
        /// </summary>
        public void doCasilla(List<string> lista, Button btn, int pos, int fila, CasillasQuiniela fragment)
        {
            // The comparison uses the button text against the stored pick for this row.
            if (lista[fila] == btn.Text)
            {
                lista[fila] = "";
                btn.SetBackgroundResource(Resource.Drawable.item_casilla);
                btn.SetTextColor(Color.Rgb(201, 23, 42));
            }
            else
            {
                // Resets the highlight of the row's other buttons before this one is marked as
                // selected.
                fragment.resetFila(fila);
                lista[fila] = btn.Text;
                btn.SetBackgroundResource(Resource.Drawable.item_casilla_selected);
                btn.SetTextColor(Color.White);
            }

            GetPrice();
        }

        /// <summary>
        /// Recomputes every board's price from its number of filled rows and updates the importe
        /// text.
        /// </summary>
        public void GetPrice()
        {
            precio1 = 0;
            precio2 = 0;
            precio3 = 0;
            precio4 = 0;
            precio5 = 0;
            precio6 = 0;
            precio7 = 0;
            precio8 = 0;

            // Prices come from the count of non-empty rows, so partly filled boards are priced as
            // well; for example, a board with 14 picks passes 14.
            precio1 = PreciosUtil.ObtenerPrecioQuiniela(tablero1List.Count(x => x != ""));
            precio2 = PreciosUtil.ObtenerPrecioQuiniela(tablero2List.Count(x => x != ""));
            precio3 = PreciosUtil.ObtenerPrecioQuiniela(tablero3List.Count(x => x != ""));
            precio4 = PreciosUtil.ObtenerPrecioQuiniela(tablero4List.Count(x => x != ""));
            precio5 = PreciosUtil.ObtenerPrecioQuiniela(tablero5List.Count(x => x != ""));
            precio6 = PreciosUtil.ObtenerPrecioQuiniela(tablero6List.Count(x => x != ""));
            precio7 = PreciosUtil.ObtenerPrecioQuiniela(tablero7List.Count(x => x != ""));
            precio8 = PreciosUtil.ObtenerPrecioQuiniela(tablero8List.Count(x => x != ""));

            // PrecioTotal is always kept up to date, even when the display shows 0€ below.
            PrecioTotal = precio1 + precio2 + precio3 + precio4 + precio5 + precio6 + precio7 + precio8;
            // The shown amount stays at 0€ until both plenos are chosen, while click_jugar reads
            // the real PrecioTotal.
            if (pleno1 != "" && pleno2 != "")
            {
                Importe.Text = PrecioTotal.ToString() + "€";
            }
            else
            {
                Importe.Text = 0.ToString() + "€";
            }
        }

        /// <summary>
        /// Handles the return from TPV_Virtual. A successful purchase returns game id 11 and the
        /// "compra" action to the caller and closes this screen.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // check if the request code is same as what is passed  here it is 2
            if (requestCode == 2 && resultCode == Result.Ok)
            {
                Toast.MakeText(this, "¡Compra realizada! ¡Te deseamos mucha suerte!", ToastLength.Long).Show();
                // The caller receives "juegoID" and "actividad" in a bundle together with
                // Result.Ok.
                Intent intent = new Intent();
                Bundle bundle = new Bundle();
                bundle.PutString("juegoID", "11");
                bundle.PutString("actividad", "compra");
                intent.PutExtras(bundle);
                SetResult(Result.Ok, intent);
                this.Finish();
            }
        }
    }
}
