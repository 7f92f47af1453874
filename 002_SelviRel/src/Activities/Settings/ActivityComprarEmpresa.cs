/*
 * Shows one company's lottery ticket offer, lets the user choose how many tickets and a delivery
 * or pickup option, and starts the purchase. OnCreate reads the offer from the intent extras,
 * refreshes the client balance and then awaits cargarEnvios. cargarEnvios fills three lists that
 * share the spinner's positions: option objects, their costs and their labels. The ticket buttons
 * and the spinner selection both run calcularImporte, which writes the total into the importe view
 * that jugarEmpresa later parses. jugarEmpresa either sends options that need a postal address to
 * DireccionEnvioEmpresaActivity or builds the preview URL itself and opens TPV_Virtual; an OK from
 * request 2 closes this activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using SelviRel.Fragments;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using Java.Interop;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Globalization;

namespace SelviRel.Activities.Settings
{
    [Activity(Label = "ActivityComprarEmpresa", Theme = "@style/AppTheme")]
    public class ActivityComprarEmpresa : BaseActivity
    {
        private IEmpresaService empresaService;
        private static IUsuarioService _service;
        /// <summary>
        /// Shipping cost for each spinner position. cargarEnvios appends to it in step with
        /// todasSedesDirecciones and sedesEnvio, so the three lists stay index-aligned.
        /// </summary>
        private List<double> envios = new List<double>();
        private Empresa empresa;
        private List<Envios> enviosDireccion;
        private List<Sede> todasSedesDirecciones;
        private string pin;
        private double precio;
        private double donacion;
        private Spinner spinnerEnvios;
        /// <summary>
        /// Number of tickets chosen; the buttons keep it between 1 and cantInt.
        /// </summary>
        private int contador = 1;
        private double importe;
        /// <summary>
        /// Spinner position, used as an index into both envios and todasSedesDirecciones.
        /// </summary>
        private int envioSeleccionado;
        private TextView importeTxt;
        /// <summary>
        /// cargarEnvios replaces this with the current year; it is used as the draw year in the
        /// play JSON.
        /// </summary>
        private int currentYear = 2020;
        private List<string> sedesEnvio;
        private double sendPrice;
        /// <summary>
        /// Maximum number of tickets that can be chosen, parsed from the cantidad extra.
        /// </summary>
        private int cantInt;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_comprar_empresa);

            initToolBar();

            Bundle bundle = Intent.Extras;
            // precio and donacion are per-ticket amounts, and both feed every total and every play
            // price.
            precio = bundle.GetDouble("precio");
            donacion = bundle.GetDouble("donacion");
            string titulo = Intent.GetStringExtra("titulo");
            string cantidad = Intent.GetStringExtra("cantidad");
            string imagen = Intent.GetStringExtra("imagen");
            string path = Intent.GetStringExtra("path");
            string recaudacion = Intent.GetStringExtra("recaudacion");
            string mas_info = Intent.GetStringExtra("mas_info");
            pin = Intent.GetStringExtra("pin");
            // The image URL removes the "android/" segment from the API host and appends the path
            // and file name from the extras.
            var url = ApiUtils.GetHostURL().Replace("android/", "") + path + imagen;

            TextView tvTitulo = this.FindViewById<TextView>(Resource.Id.tvTitulo);
            tvTitulo.Text = titulo;

            // This local hides the field of the same name; the field is assigned below, before the
            // ticket buttons that recalculate the amount into it.
            TextView importeTxt = this.FindViewById<TextView>(Resource.Id.tvPrecio);
            importeTxt.Text = precio.ToString() + "€";

            TextView tvDonacion = this.FindViewById<TextView>(Resource.Id.tvDonacion);
            tvDonacion.Text = donacion.ToString() + "€";

            TextView cantidadDecimos = this.FindViewById<TextView>(Resource.Id.cantidadDecimos);
            cantidadDecimos.Text = contador.ToString();

            ImageView spinner_envio_img = this.FindViewById<ImageView>(Resource.Id.spinner_envio_img);

            TextView tvInfoEmpresa = this.FindViewById<TextView>(Resource.Id.tvInfoEmpresa);
            if (recaudacion == null || recaudacion == "")
            {
                tvInfoEmpresa.Text = "Sin información de la donación.";
            }
            else
            {
                tvInfoEmpresa.Text = recaudacion;
            }

            TextView tvInfoAdicional = this.FindViewById<TextView>(Resource.Id.tvInfoAdicional);
            if (mas_info == null || mas_info == "")
            {
                tvInfoAdicional.Text = "Sin información adicional.";
            }
            else
            {
                tvInfoAdicional.Text = mas_info;
            }


            this.importeTxt = this.FindViewById<TextView>(Resource.Id.importe);
            Button btnMenosDecimos = this.FindViewById<Button>(Resource.Id.btnMenosDecimos);
            Button btnMasDecimos = this.FindViewById<Button>(Resource.Id.btnMasDecimos);

            try
            {
                // TryParse sets cantInt to 0 when cantidad is null or not a number. The plus
                // button then only shows its toast, and jugarEmpresa refuses the play.
                int.TryParse(cantidad, out cantInt);
            }
            catch (System.Exception)
            {
                cantInt = 0;
            }

            btnMenosDecimos.Click += (sender, e) =>
            {
                // The count never drops below one ticket.
                if (contador > 1)
                {
                    contador--;
                    cantidadDecimos.Text = contador.ToString();
                    calcularImporte();
                }
            };


            btnMasDecimos.Click += (sender, e) =>
            {
                // Example: with cantInt 3 the count can reach 3, and a further tap shows the toast
                // instead.
                if (contador < cantInt)
                {
                    contador++;
                    cantidadDecimos.Text = contador.ToString();
                    calcularImporte();
                }
                else
                {
                    Toast.MakeText(this, "No hay más décimos seleccionables asociados a la empresa.", ToastLength.Long).Show();
                }
            };

            TextView saldo = this.FindViewById<TextView>(Resource.Id.saldo);
            // The cached balance is shown first and replaced once GetClientData returns; that call
            // also updates the shared client object used by jugarEmpresa's balance check.
            saldo.Text = RalsaRex.Constants.cliente.saldoAvanzado.saldo_total.ToString();
            _service = new UsuarioService();
            RalsaRex.Constants.cliente = await _service.GetClientData();
            saldo.Text = RalsaRex.Constants.cliente.saldoAvanzado.saldo_total.ToString();


            ImageView imageView = this.FindViewById<ImageView>(Resource.Id.ivEmpresa);
            Glide.With(this)
                .Load(url)
                .Into(imageView);


            this.spinnerEnvios = FindViewById<Spinner>(Resource.Id.spinner_envio);
            // Tapping the arrow image opens the spinner's dropdown.
            spinner_envio_img.Click += delegate { this.spinnerEnvios.PerformClick(); };
            await this.cargarEnvios();
        }

        public async Task cargarEnvios()
        {
            // The handler is attached before the adapter is set at the end of this method, so
            // selections on the filled spinner recalculate the total.
            this.spinnerEnvios.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected);

            empresaService = new EmpresaService();
            empresa = new Empresa();
            this.enviosDireccion = new List<Envios>();
            this.todasSedesDirecciones = new List<Sede>();
            this.empresa = await empresaService.DameEmpresa(pin);

            DateTime hoy = DateTime.Now;
            // Counts the days from now until month 12, day 22 of this year. The cast truncates
            // toward zero, so 20.6 days gives 20, and after that day the value is negative.
            DateTime sorteo = new DateTime(hoy.Year, 12, 22);
            currentYear = hoy.Year;


            // Calculate the difference of days between both days.
            TimeSpan t = sorteo - hoy;
            double NrOfDays = t.TotalDays;
            int dias = (int)NrOfDays;

            // The service receives this day count and returns the shipping options to offer.
            this.enviosDireccion = await empresaService.EnviosDireccion(dias);
            sedesEnvio = new List<string>();

            foreach (Envios envioEmpresa in this.enviosDireccion)
            {
                Sede sedeEnvioDireccion = new Sede();
                // Option id 1 is marked digital and needs no address. Every other service option
                // needs a postal address, which sends jugarEmpresa to
                // DireccionEnvioEmpresaActivity.
                if (envioEmpresa.id == 1)
                {
                    sedeEnvioDireccion.envioDireccion = false;
                    sedeEnvioDireccion.esDigital = true;
                }
                else
                {
                    sedeEnvioDireccion.envioDireccion = true;
                }
                sedeEnvioDireccion.gastos_envio = envioEmpresa.coste;
                sedeEnvioDireccion.nombre = envioEmpresa.nombre;
                sedeEnvioDireccion.id = envioEmpresa.id;
                todasSedesDirecciones.Add(sedeEnvioDireccion);
                envios.Add(envioEmpresa.coste);
                // Each label is added at the same index as its cost and its option object and
                // shows the option's name followed by its cost.
                sedesEnvio.Add(envioEmpresa.nombre + " (" + envioEmpresa.coste + "€)");

            }

            // Company sedes come after the service options and are pickup points, so
            // envioDireccion is forced to false and jugarEmpresa sends them through the sede_id
            // branch.
            foreach (Sede sede in empresa.sedes)
            {
                sede.envioDireccion = false;
                todasSedesDirecciones.Add(sede);
                envios.Add(sede.gastos_envio);
                sedesEnvio.Add(sede.nombre + " (" + sede.gastos_envio + "€)");
            }


            var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, sedesEnvio);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            this.spinnerEnvios.Adapter = adapter;
        }

        private void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            // e.Position indexes envios and todasSedesDirecciones directly, which relies on the
            // lists and the adapter's labels having been built in the same order.
            this.envioSeleccionado = e.Position;

            this.calcularImporte();
        }

        private void calcularImporte()
        {
            // If no options are loaded, sendPrice keeps its previous value, which is 0 at first.
            if (this.envios != null && this.envios.Count > 0)
            {
                this.sendPrice = this.envios[this.envioSeleccionado];
            }
            // Example: precio 20, donacion 3, shipping 5 and 2 tickets give (20 + 3 + 5) × 2 = 56.
            // The view gets the number without a euro sign.
            this.importe = (this.precio + this.donacion + sendPrice) * this.contador;
            importeTxt.Text = this.importe.ToString();
        }

        /// <summary>
        /// Java.Interop's Export attribute exposes this method to Java under the name jugarEmpresa,
        /// so a layout onClick attribute can call it.
        /// </summary>
        [Export("jugarEmpresa")]
        public void jugarEmpresa(View v)
        {
            if (cantInt <= 0)
            {
                Toast.MakeText(this, "No hay ningún décimo asociado para completar la jugada.", ToastLength.Long).Show();
                return;
            }
            if (this.todasSedesDirecciones == null || this.todasSedesDirecciones.Count <= 0)
            {
                Toast.MakeText(this, "No se ha seleccionado ningún tipo de envío para la jugada.", ToastLength.Long).Show();
                return;
            }
            // The total is read back from the importe view that calcularImporte writes, with any
            // euro sign removed before parsing.
            double importe = double.Parse(this.importeTxt.Text.Replace("€", string.Empty));

            if (RalsaRex.Constants.cliente.saldoAvanzado.saldo_total < importe)
            {
                var alerta = new AlertDialog.Builder(this);
                alerta.SetTitle("Saldo insuficiente");
                alerta.SetMessage("No tienes saldo suficiente para realizar la jugada. ¿Qué quieres hacer?");
                alerta.SetPositiveButton("Ingresar saldo", (senderAlert, args) =>
                {
                    Intent i = new Intent(this, typeof(Ingresar));
                    // The top-up screen is started without a request code, so coming back from it
                    // leaves this activity open.
                    StartActivity(i);
                });
                alerta.SetNegativeButton("Nada", (senderAlert, args) =>
                {
                });
                Dialog dialog = alerta.Create();
                dialog.Show();
            }
            else
            {
                Intent i;
                // Address-based options pass on the per-ticket price (precio + donacion +
                // sendPrice), the ticket count, the company and option ids and the company's first
                // number. Request 2 lets a successful order on that screen close this one too.
                if (this.todasSedesDirecciones != null && this.todasSedesDirecciones.Count > 0
                    && this.todasSedesDirecciones[this.envioSeleccionado].envioDireccion == true)
                {
                    i = new Intent(this, typeof(DireccionEnvioEmpresaActivity));

                    Bundle bundle = new Bundle();
                    bundle.PutDouble("precio", precio + donacion + sendPrice);
                    bundle.PutInt("contador", contador);
                    bundle.PutInt("empresa_id", empresa.id);
                    bundle.PutInt("id", todasSedesDirecciones[this.envioSeleccionado].id);
                    i.PutExtras(bundle);
                    i.PutExtra("numero", empresa.numeros[0].numero);
                    StartActivityForResult(i, 2);
                }
                else
                {

                    List<string> jugadas = new List<string>();


                    // Adds one play object per ticket. Each has game id 6, a draw on month 12, day
                    // 22 of currentYear, the per-ticket price in invariant format so the decimal
                    // separator is a dot, and the company's first number. Two tickets give two
                    // identical objects joined by a comma.
                    for (int index = 0; index < this.contador; index++)
                    {
                        jugadas.Add("{\"juego_id\":" + 6 + ",\"sorteos\":[\"" + currentYear + "-12-22\"],\"precio\":" + (precio + donacion + sendPrice).ToString(CultureInfo.InvariantCulture) + ",\"abono\":false,\"apuestas\":[{\"numeros\":[\"" + empresa.numeros[0].numero + "\"]}]}");
                    }

                    string jugadasString = string.Join(",", jugadas.ToArray());
                    var url = "";
                    // The branch needs both id 1 and esDigital, so a sede with id 1 takes it only
                    // if its esDigital is also true. Every other choice sends its id as sede_id.
                    if (this.todasSedesDirecciones[this.envioSeleccionado].id == 1 && this.todasSedesDirecciones[this.envioSeleccionado].esDigital == true)
                    {
                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[" + jugadasString + "]&envio_id=1&empresa_id=" + empresa.id;
                    }
                    else
                    {
                        url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[" + jugadasString + "]&sede_id=" + todasSedesDirecciones[this.envioSeleccionado].id + "&empresa_id=" + empresa.id;
                    }


                    System.Console.WriteLine("url: " + url);

                    // Without a birth date SetBornDate is called, and the payment screen is not
                    // opened on this tap.
                    if (string.IsNullOrEmpty(RalsaRex.Constants.cliente.fecha_nacimiento))
                    {
                        utils.ClienteUtilsAndroid.SetBornDate(this);
                    }
                    else
                    {
                        i = new Intent(this, typeof(TPV_Virtual));
                        i.PutExtra("url", url);
                        i.PutExtra("titulo", "Resumen compra");
                        StartActivityForResult(i, 2);
                    }
                }
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only request 2 is handled; this activity uses it both for the address screen and for
            // TPV_Virtual.
            if (requestCode == 2)
            {
                if (resultCode == Result.Ok)
                {
                    Intent intent_ = new Intent();
                    SetResult(Result.Ok, intent_);
                    Finish();
                }
            }
        }
    }
}
