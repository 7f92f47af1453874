/*
 * Top-up screen where the user picks the saved card or a new card and sets an amount held as text
 * such as "5€". The user is then sent to TPV_Virtual with a payment URL built from those choices.
 * OnCreate renders the card options from the cached Constants.cliente, then refetches the client
 * in the background and renders them again on the UI thread. When the payment screen returns Ok,
 * this screen passes Ok back to its own caller with "actividad" set to "Ingresar", finishes, and
 * asks MainActivity to refresh its amount.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using RalsaRex;
using System;
using Java.Interop;
using RalsaRex.Services;
using CalnoNex.Strings;
using System.Threading.Tasks;
using RalsaRex.Utils;

namespace SelviRel.Activities
{

    [Activity(Label = "Ingresar", Theme = "@style/AppTheme")]
    public class Ingresar : BaseActivity
    {
        static IUsuarioService _service;

        private TextView _cantidad;
        private RadioButton _tarjeta;
        private RadioButton _nuevaTarjeta;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ingresar);
            initToolBar();
            GASConnect.GetGASInstance().Track_App_Page("Ingresar Activity");
            _service = new UsuarioService();
            _tarjeta = FindViewById<RadioButton>(Resource.Id.radio_tarjeta);
            _nuevaTarjeta = FindViewById<RadioButton>(Resource.Id.radio_nueva_tarjeta);
            _cantidad = FindViewById<TextView>(Resource.Id.ingresar_cantidad);

            // Constants.cliente must already be set here, because CheckCreditCard reads
            // credit_card before the refresh below has completed.
            CheckCreditCard();
            Task.Run(async () =>
            {
                Constants.cliente = await _service.GetClientData();
                // Views may only be touched on the UI thread, so the re-render after the
                // background fetch is posted back to it.
                RunOnUiThread(() => CheckCreditCard());
            });
        }

        /// <summary>
        /// Comprueba si el usuario tiene tarjeta metida
        /// </summary>
        public void CheckCreditCard()
        {
            if (Constants.cliente.credit_card != null)
            {
                //Hay tarjeta
                _tarjeta.Checked = true;
                _nuevaTarjeta.Checked = false;
            }
            else
            {
                // Only this branch changes Enabled, and only to false; a later call that finds a
                // card checks the option but leaves Enabled as it was.
                _tarjeta.Enabled = false;
                _tarjeta.Checked = false;
                _nuevaTarjeta.Checked = true;
            }
            _tarjeta.Text = SaldoStrings.MI_TARJETA;
        }

        [Export("button_radio_mi_tarjeta")]
        public void button_radio_mi_tarjeta(View v)
        {
            // With no saved card the tap changes nothing, so the new-card option stays selected.
            if (Constants.cliente.credit_card != null)
            {
                _tarjeta.Checked = true;
                _nuevaTarjeta.Checked = false;
            }
        }


        [Export("button_radio_nueva_tarjeta")]
        public void button_radio_nueva_tarjeta(View v)
        {
            _tarjeta.Checked = false;
            _nuevaTarjeta.Checked = true;
        }

        [Export("aumentar_saldo_ingreso")]
        public void aumentar_saldo_ingreso(View v)
        {
            _cantidad.Text = SumarIngresar(_cantidad.Text);
        }

        [Export("disminuir_saldo_ingreso")]
        public void disminuir_saldo_ingreso(View v)
        {
            _cantidad.Text = RestarIngresar(_cantidad.Text);
        }


        [Export("btn_ingresar_dinero")]
        public void btn_ingresar_dinero(View v)
        {
            // If parsing fails a toast is shown and the finally block leaves cantidad at -1,
            // so no payment page is opened.
            int cantidad = -1;
            try
            {
                // The euro sign is stripped before parsing, so "10€" gives 10.
                cantidad = int.Parse(_cantidad.Text.Replace("€", string.Empty));
            }
            catch (Exception)
            {
                Toast.MakeText(this, "Error al obtener la cantidad", ToastLength.Short).Show();
            }
            finally
            {
                int seguro = -1;
                // seguro is 0 for the saved card, 1 for a new card, and -1 when both or neither
                // are checked.
                if (_tarjeta.Checked && !_nuevaTarjeta.Checked)
                {
                    seguro = 0;
                }
                else if (!_tarjeta.Checked && _nuevaTarjeta.Checked)
                {
                    seguro = 1;
                }
                else
                {
                    seguro = -1;
                }

                if (seguro != -1 && cantidad != -1)
                {
                    string url = ApiUtils.ObtenerApiUrl() + "personas/" + Constants.user.cliente_id + "/ingreso?cantidad=" + cantidad.ToString() + "&seguro=" + seguro.ToString();
                    Intent intent = new Intent(this, typeof(TPV_Virtual));
                    intent.PutExtra("url", url);
                    intent.PutExtra("titulo", "BBVA");
                    // Request code 1; OnActivityResult below checks only resultCode, not this
                    // code.
                    StartActivityForResult(intent, 1);
                }
                else if (cantidad != -1)
                {
                    // Reached only with a valid amount but no single card choice; a parse failure
                    // has already shown its own toast.
                    Toast.MakeText(this, "!Error! Vuelve a intentarlo más tarde", ToastLength.Short).Show();
                }
            }
        }

        /// <summary>
        /// Recoge los datos de Actividad TPV_Virtual
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok)
            {
                Intent i_resultado = new Intent();
                Bundle bundle = new Bundle();
                bundle.PutString("actividad", "Ingresar");
                i_resultado.PutExtras(bundle);
                SetResult(Result.Ok, i_resultado);
                Finish();
                // Runs after Finish and relies on MainActivity.mainActivityInstance having been
                // set.
                MainActivity.mainActivityInstance.UpdateAmountPocket();
            }
        }

        /// <summary>
        /// Incrementa el valor del Saldo a añadir en 1€
        /// </summary>
        /// <param name="cantidadText">Texto que aparece en la cuantía de saldo a añadir</param>
        public static string SumarIngresar(string cantidadText)
        {
            // Example: "5€" parses to 5, the finally block raises it to 6, and "6€" is returned.
            // On a parse failure the catch returns the original text, and the finally increment
            // only touches the discarded local.
            var textSaldo = cantidadText.Replace("€", "");
            var cantidadActual = 0;
            try
            {
                cantidadActual = int.Parse(textSaldo);
            }
            catch
            {
                return cantidadText;
            }
            finally
            {
                cantidadActual++;
            }
            return cantidadActual.ToString() + "€";
        }

        /// <summary>
        /// Disminuye el valor del Saldo a añadir en 1€, salvo que ya sea 1€
        /// </summary>
        /// <param name="cantidadText">Texto que aparece en la cuantía de saldo a añadir</param>
        public static string RestarIngresar(string cantidadText)
        {
            // Example: "3€" becomes "2€", while "1€" is returned as "1€" because the finally block
            // skips the decrement at 1. Unparseable text comes back unchanged.
            var textSaldo = cantidadText.Replace("€", "");
            var cantidadActual = 0;
            try
            {
                cantidadActual = int.Parse(textSaldo);
            }
            catch
            {
                return cantidadText;
            }
            finally
            {
                if (cantidadActual != 1)
                    cantidadActual--;
            }
            return cantidadActual.ToString() + "€";
        }
    }


}
