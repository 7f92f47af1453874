/*
 * Runs the lottery pre-purchase screen. It loads the available draws from the "fechas" extra or,
 * when that is missing, from the games service, and shows them in a horizontal calendar. It then
 * lists the tickets in stock for the first date in that calendar. The stock adapter reports the
 * chosen quantity, which drives the price label; changing the date resets the price and reloads
 * the stock. jugar_previo checks the balance, builds one play per selected number and opens the
 * payment preview under request 2, whose success ends the screen.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using SelviRel.Adapters;
using RalsaRex;
using RalsaRex.Models;
using SelviRel.utils;
using System;
using Android.Views;
using Android.Support.V7.Widget;
using Android.Support.V4.View;
using System.Threading.Tasks;
using RalsaRex.Services;
using RalsaRex.Utils;
using RalsaRex.Enums;
using Android;
using Android.Content.PM;
using Android.Net;
using Android.Runtime;
using System.Globalization;

namespace SelviRel.Activities
{
    [Activity(Label = "PrevioLoteria", Theme = "@style/AppTheme")]
    public class PrevioLoteria : BaseActivity, View.IOnClickListener, Android.Support.V4.App.ActivityCompat.IOnRequestPermissionsResultCallback
    {
        public PrevioLoteria()
        {
        }

        /// <summary>
        /// Static service fields are shared by every instance and reassigned on each OnCreate.
        /// </summary>
        static IJuegosService _service;
        static IUsuarioService _userService;
        List<Juegos> sorteos;
        Juegos juego;
        bool primera_fecha = true;
        List<LoteriaNacional> listStock;
        StockLoteriaAdapter stockAdapter;
        RecyclerView recyclerView;
        CalendarAdapter calendarAdapter;
        TextView saldo;
        TextView precio;
        string juegoID;
        string sorteosJSON;
        string fecha_elegidaJSON;
        ListView listViewStock;
        Android.Support.V7.Widget.SearchView _searchView;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.previo_loteria_activity);
            initToolBar();

            this.Window.DecorView.SetBackgroundColor(Android.Graphics.Color.White);

            // Missing extras become the "Error" sentinel. Without a draw list, the screen waits
            // behind a non-cancellable progress dialog while ObtenerJuegos(7) runs.
            juegoID = Intent.GetStringExtra("juegoID") ?? "Error";
            sorteosJSON = Intent.GetStringExtra("fechas") ?? "Error";
            fecha_elegidaJSON = Intent.GetStringExtra("fecha_elegida") ?? "Error";
            _service = new JuegosService();
            _userService = new UsuarioService();

            if (sorteosJSON != "Error")
            {
                sorteos = JSON.DeserializeSorteosJSON(sorteosJSON);
            }
            else
            {
                ProgressDialog pr = new ProgressDialog(this);
                pr.SetMessage("Obteniendo sorteos disponibles");
                pr.SetCancelable(false);
                pr.Show();
                sorteos = await _service.ObtenerJuegos(7);
                pr.Dismiss();
            }
        

            recyclerView = FindViewById<RecyclerView>(Resource.Id.recycler_view2);
            precio = FindViewById<TextView>(Resource.Id.abono_textview);
            saldo = FindViewById<TextView>(Resource.Id.saldo_property_textview);
            listViewStock = FindViewById<ListView>(Resource.Id.stockListView);


            LinearLayoutManager sublayoutManager = new LinearLayoutManager(this);
            sublayoutManager.Orientation = LinearLayoutManager.Horizontal;
            recyclerView.SetLayoutManager(sublayoutManager);

            // The adapter is built on a worker thread and attached on the UI thread; the rest of
            // OnCreate waits for it because calendarAdapter.fechas is read just below.
            await Task.Run(() =>
            {
                calendarAdapter = new CalendarAdapter(this, sorteos, fecha_elegidaJSON, false, TipoJuego.Desconocido);
            });
            recyclerView.SetAdapter(calendarAdapter);

            // The balance and a zero price are shown before stock loads. jugar_previo later parses
            // the price label back, so it must keep the number-plus-"€" form.
            saldo.Text = Constants.cliente.saldoAvanzado.saldo_total.ToString() + "€";
            precio.Text = 0.ToString() + "€";

            _service = new JuegosService();
            // Stock is fetched for the chosen date here, and printListView then fetches it again
            // for the first date in the calendar adapter.
            listStock = await _service.ObtenerLoteriaNacional(fecha_elegidaJSON);

            printListView();
            System.Console.WriteLine(calendarAdapter.fechas.Count);

            // Picking another date resets the price to zero and rebuilds the stock list with a new
            // adapter.
            calendarAdapter.FechaHandler += (a, b) => {
                precio.Text = 0.ToString() + "€";
                printListView();
            };


            // The play button gets this activity as its click listener, whose OnClick is empty.
            FindViewById<RelativeLayout>(Resource.Id.jugar_lotery_btn).SetOnClickListener(this);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.searchviewmenu, menu);
            var item = menu.FindItem(Resource.Id.menu_searchview); // searchView is defined in the menu xml
            var view = MenuItemCompat.GetActionView(item);
            _searchView = view.JavaCast<Android.Support.V7.Widget.SearchView>();
            _searchView.InputType = 0x00001002;
            // Typing and submitting both go through ManageFilterSearchView; marking the submit as
            // handled consumes the event.
            _searchView.QueryTextChange += (s, e) => ManageFilterSearchView(e.NewText);
            _searchView.QueryTextSubmit += (s, e) => {
                ManageFilterSearchView(e.NewText);
                e.Handled = true;
            };
            // The listener is given stockAdapter as it is at menu creation and returns true for
            // both expand and collapse.
            MenuItemCompat.SetOnActionExpandListener(item, new SearchViewExpandListener(stockAdapter));
            return true;
        }

        /// <summary>
        /// Queries are capped at five characters: "123456" is reset to "12345" in the box and
        /// filtered as "12345", and a toast explains the limit. Filtering waits until a stock
        /// adapter exists.
        /// </summary>
        private void ManageFilterSearchView(string searchStr)
        {
            if (!string.IsNullOrEmpty(searchStr) && searchStr.Length > 5)
            {
                _searchView.SetQuery(searchStr.Substring(0, 5), false);
                searchStr = searchStr.Substring(0, 5);
                Toast.MakeText(this, "La búsqueda puede contener 5 dígitos como máximo.", ToastLength.Short).Show();
            }

            if (stockAdapter != null)
                stockAdapter.Filter.InvokeFilter(searchStr);
        }

        /// <summary>
        /// Listview de todo el stock del día
        /// </summary>
        public async void printListView()
        {
            // Fetches stock for the first date in calendarAdapter.fechas, so that list needs at
            // least one entry. A null result and an empty result get different toasts, but in both
            // cases a new adapter is still built and bound.
            ProgressDialog pr = new ProgressDialog(this);
            pr.SetMessage("Obteniendo décimos");
            pr.SetCancelable(false);
            pr.Show();
            listStock = await _service.ObtenerLoteriaNacional(calendarAdapter.fechas[0]);
            pr.Dismiss();

            if (listStock == null)
            {
                Toast.MakeText(this, "Se ha producido un error. Inténtalo de nuevo más tarde", ToastLength.Short).Show();
            }
            else
            {
                if (listStock.Count == 0)
                {
                    Toast.MakeText(this, "Este sorteo ya ha sido cerrado", ToastLength.Short).Show();
                }
            }
            // The draw matching that date supplies the unit price; sorteoSeleccionado returns null
            // when no draw has that date.
            juego = sorteoSeleccionado(calendarAdapter.fechas[0]);
            this.listViewStock = FindViewById<ListView>(Resource.Id.stockListView);
            stockAdapter = new StockLoteriaAdapter(this, listStock, juego);
            listViewStock.Adapter = stockAdapter;
            // Every stock change recomputes the label as quantity times unit price, e.g. 3 tickets
            // at 20 show "60€".
            stockAdapter.StockChangeHandler += (a,b)=> { precio.Text = (stockAdapter.cantidad * juego.precio).ToString() + "€"; };
        }

        /// <summary>
        /// Obtenemos el sorteo que coincide con la fecha seleccionada en la lista de fechas
        /// </summary>
        /// <param name="fecha">Fecha a buscar entre los diferentes sorteos</param>
        /// <returns>Sorteo correspondiente a la fecha</returns>
        public Juegos sorteoSeleccionado(string fecha)
        {
            // Linear scan with exact string comparison; the first draw whose fecha matches wins.
            foreach (Juegos sorteo in sorteos)
            {
                if (sorteo.fecha == fecha)
                {
                    return sorteo;
                }
            }
            return null;
        }

        /// <summary>
        /// Funciones que envia a otra actividad con les datos necesarios para, en la nueva actividad, 
        /// poder crear la nueva apuesta solo con estos datos
        /// </summary>
        [Java.Interop.Export("jugar_previo")]
        public void jugar_previo(View v)
        {
            // The displayed price is parsed back to a number and compared with the balance held in
            // Constants.cliente. If the balance is short, a dialog offers to open Ingresar or do
            // nothing, and no purchase proceeds.
            double precioApuesta = double.Parse(precio.Text.Replace("€", string.Empty));
            if (Constants.cliente.saldoAvanzado.saldo_total < precioApuesta)
            {
                Android.App.AlertDialog.Builder alertDiag = new Android.App.AlertDialog.Builder(this);
                alertDiag.SetTitle("Saldo insuficiente");
                alertDiag.SetMessage("No tienes saldo suficiente para realizar la jugada. ¿Qué quieres hacer?");
                alertDiag.SetPositiveButton("Ingresar saldo", (senderAlert, args) =>
                {
                    Intent intent = new Intent(this, typeof(Ingresar));
                    StartActivity(intent);
                });
                alertDiag.SetNegativeButton("Nada", (senderAlert, args) =>
                {
                    return;
                });
                Dialog diag = alertDiag.Create();
                diag.Show();
                return;
            }
            // Nothing is sent while the total is zero. Each selected number becomes its own play
            // with one bet, its draw date and the unit price in the invariant culture, so 20.5 is
            // written "20.5" whatever the device locale.
            if (stockAdapter.cantidad * juego.precio > 0)
            {
                List<string> apuestas = new List<string>();
                for (int i = 0; i < stockAdapter.numeros.Count; i++)
                {
                    apuestas.Add("{\"juego_id\":" + juego.juego_id + " ,\"sorteos\":[\"" +
                                                       juego.fecha + "\"],\"precio\":" + juego.precio.ToString(CultureInfo.InvariantCulture) +
                                                       ",\"abono\":false,\"apuestas\":[{\"numeros\":[\"" + stockAdapter.numeros[i] + "\"]}]}");
                }
                string join_apuestas = string.Join(",", apuestas.ToArray());

                string url;
                url = RalsaRex.Utils.ApiUtils.ObtenerApiUrl();
                // All plays go in one jugadas array, and envio_id is fixed at 1.
                url += "preview?jugadas=[" + join_apuestas + "]&envio_id=" + 1;
                // A missing birth date sends the user to SetBornDate instead of to payment, and
                // this tap ends there.
                if (Constants.cliente.fecha_nacimiento == "" || Constants.cliente.fecha_nacimiento == null)
                {
                    ClienteUtilsAndroid.SetBornDate(this);
                }
                else
                {
                    // TPV_Virtual shows the preview URL under the title "Resumen compra"; request
                    // 2 sends its result to OnActivityResult.
                    Intent intent = new Intent(this, typeof(TPV_Virtual));
                    intent.PutExtra("url", url);
                    intent.PutExtra("titulo", "Resumen compra");
                    this.StartActivityForResult(intent, 2);
                }
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only a confirmed summary closes this screen and reports the game
            // and "compra" to the caller.
            if (requestCode == 2 && resultCode == Result.Ok)
            {
                Toast.MakeText(this, "¡Compra realizada! En cuanto validemos tus décimos te enviaremos la serie y fracción. ¡Mucha suerte!", ToastLength.Short).Show();
                Intent resultado = new Intent();
                Bundle bundle = new Bundle();
                bundle.PutString("juegoID", juego.juego_id.ToString());
                bundle.PutString("actividad", "compra");
                resultado.PutExtras(bundle);
                SetResult(Result.Ok, resultado);
                Finish();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Once the call permission is granted, the number last tapped in the stock list is
            // called.
            if (requestCode == Constants.PHONE_CALL_REQUEST_CODE)
            {
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                    MakePhoneCall(stockAdapter.LastPhoneClicked);
                return;
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        //Desde la adaptador
        private async void MakePhoneCall(string number)
        {

            // The call is registered with the user service before dialling; if that await throws,
            // no dial happens.
            await _userService.RegisterCall(number);

            // The number is URI-escaped into a tel: URI and dialled with ActionCall. NewTask is
            // set because the activity is started from the application context rather than from an
            // activity.
            var uri = "tel:" + System.Uri.EscapeDataString(number);
            var intent = new Intent(Intent.ActionCall, Android.Net.Uri.Parse(uri));
            intent.AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(intent);

        }

        public void OnClick(View v)
        {

        }

        /// <summary>
        /// Expand listener for the search menu item; both callbacks return true so expanding and
        /// collapsing go ahead.
        /// </summary>
        private class SearchViewExpandListener : Java.Lang.Object, MenuItemCompat.IOnActionExpandListener
        {
            readonly IFilterable _adapter;

            public SearchViewExpandListener(IFilterable adapter)
            {
                _adapter = adapter;
            }

            public bool OnMenuItemActionCollapse(IMenuItem item)
            {
                return true;
            }

            public bool OnMenuItemActionExpand(IMenuItem item)
            {
                return true;
            }
        }
    }
}
