/*
 * Collects a postal address for a company ticket order that needs delivery, saves it to the user's
 * profile and opens the TPV_Virtual payment screen. OnCreate reads the per-ticket price, ticket
 * count, option id, company id and ticket number sent by ActivityComprarEmpresa, then pre-fills
 * the fields from the shared client object. The buy button needs all five fields filled and then
 * calls guardarDatosDireccion and realizarPedido one after the other. An OK from request 2 closes
 * the screen with OK, so the calling screen closes as well.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SelviRel.Fragments;
using System;
using Android.Support.V4.App;
using System.Collections.Generic;
using RalsaRex.Services;
using System.Globalization;

namespace SelviRel.Activities.Settings
{
    [Activity(Label = "DireccionEnvioEmpresaActivity", Theme = "@style/AppTheme")]
    public class DireccionEnvioEmpresaActivity : BaseActivity
    {
        private static IUsuarioService _service;
        private EditText direccion;
        private EditText localidad;
        private EditText provincia;
        private EditText codigo_postal;
        private EditText telefono;
        /// <summary>
        /// Per-ticket price including donation and shipping, as computed by the previous screen.
        /// </summary>
        private double precio;
        private int contador;
        private int id;
        private int empresa_id;
        private string numero;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_direccion_envio_empresa);

            initToolBar();



            Button btnComprarDecimo = this.FindViewById<Button>(Resource.Id.btnComprarDecimo);
            direccion = this.FindViewById<EditText>(Resource.Id.tvDireccion);
            localidad = this.FindViewById<EditText>(Resource.Id.tvLocalidad);
            provincia = this.FindViewById<EditText>(Resource.Id.tvProvincia);
            codigo_postal = this.FindViewById<EditText>(Resource.Id.tvZip);
            telefono = this.FindViewById<EditText>(Resource.Id.tvPhone);
            _service = new UsuarioService();

            Bundle bundle = Intent.Extras;
            precio = bundle.GetDouble("precio");
            contador = bundle.GetInt("contador");
            id = bundle.GetInt("id");
            numero = Intent.GetStringExtra("numero");
            empresa_id = bundle.GetInt("empresa_id");
            // Each field is pre-filled only when the stored value is not an empty string.
            if (RalsaRex.Constants.cliente.ciudad != "")
            {
                localidad.Text = RalsaRex.Constants.cliente.ciudad;
            }

            if (RalsaRex.Constants.cliente.direccion != "")
            {
                direccion.Text = RalsaRex.Constants.cliente.direccion;

            }

            if (RalsaRex.Constants.cliente.provincia != "")
            {
                provincia.Text = RalsaRex.Constants.cliente.provincia;

            }

            if (RalsaRex.Constants.cliente.codigo_postal != "")
            {
                codigo_postal.Text = RalsaRex.Constants.cliente.codigo_postal;

            }
            if (RalsaRex.Constants.cliente.telefono != "")
            {
                telefono.Text = RalsaRex.Constants.cliente.telefono;

            }

            btnComprarDecimo.Click += (sender, e) =>
            {

                // All five fields must be non-empty; if any is blank, a toast is shown and nothing
                // is saved or ordered.
                if (direccion.Text != "" && localidad.Text != "" && provincia.Text != "" && codigo_postal.Text != "" && telefono.Text != "" )
                {
                 

                        // guardarDatosDireccion is async void, so realizarPedido builds the order
                        // without waiting for the profile update to finish.
                        guardarDatosDireccion();
                            realizarPedido();
                }
                else
                {
                    String message = String.Format("Todos los campos son obligatorios");
                    Toast.MakeText(this, message, ToastLength.Long).Show();
                }
                

            };

        }

        public async void guardarDatosDireccion()
        {

            // Only the phone, address, town, province and postal code are passed; every other
            // argument is an empty string.
            string result = await _service.ModificarDatosPersonales("", "", "", "","", telefono.Text, "", "", "", direccion.Text, localidad.Text, provincia.Text, codigo_postal.Text);


            // The shared client object is reloaded only when the service answers "OK".
            if (result == "OK")
            {

                RalsaRex.Constants.cliente = await _service.GetClientData();
            }


        }

        public void realizarPedido()
        {
            List<string> jugadas = new List<string>();

            // Adds one play per ticket, with game id 6, a draw on month 12, day 22 of the current
            // year, the price in invariant format and the chosen number. A contador of 3 gives
            // three comma-joined objects.
            for (int i = 0; i < contador; i++)
            {
                jugadas.Add("{\"juego_id\":" + 6 + ",\"sorteos\":[\"" + DateTime.Now.Year + "-12-22\"],\"precio\":" + precio.ToString(CultureInfo.InvariantCulture) + ",\"abono\":false,\"apuestas\":[{\"numeros\":[\""+ numero + "\"]}]}");
            }

           

            string jugadasString = string.Join(",", jugadas.ToArray());
            // The option id from the previous screen is sent as envio_id, together with
            // empresa_id.
            var url = RalsaRex.Utils.ApiUtils.ObtenerApiUrl() + "preview?jugadas=[" + jugadasString + "]&envio_id="+id+"&empresa_id="+empresa_id;
            System.Console.WriteLine("url: " + url);

            // Without a birth date SetBornDate runs, and the payment screen is not opened.
            if (string.IsNullOrEmpty(RalsaRex.Constants.cliente.fecha_nacimiento))
            {
                utils.ClienteUtilsAndroid.SetBornDate(this);
            }
            else
            {
                Intent i = new Intent(this, typeof(TPV_Virtual));
                i.PutExtra("url", url);
                i.PutExtra("titulo", "Resumen compra");
                StartActivityForResult(i, 2);

            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // An OK from the payment screen returns OK to ActivityComprarEmpresa, whose own
            // request-2 handler then finishes it.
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
