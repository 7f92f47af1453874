/*
 * Screen where the user types a promotional code. OnCreate loads the layout, creates the user
 * service and refreshes the client record. The button handler refreshes that record again and
 * checks, in order, that the email is validated, the phone is validated and a code was typed. Only
 * after all three checks does it send the code to the service. One literal code is handled locally
 * and never reaches the service.
 */
using Android.App;
using Android.Content;
using Android.OS;
using RalsaRex.Services;
using Android.Views;
using SelviRel.utils;
using RalsaRex;
using Android.Widget;
using SelviRel.Activities.Settings;

namespace SelviRel.Activities
{
    [Activity(Label = "Promociones", Theme = "@style/AppTheme")]
    public class Promociones : BaseActivity
    {
        /// <summary>
        /// Static, so it is shared by all instances of this screen and replaced with a new service
        /// on each OnCreate.
        /// </summary>
        static IUsuarioService _service;

        private TextView promocion;

        /// <summary>
        /// OnCreate is async void: the layout, toolbar, service and view lookup are all in place
        /// before the first await, so handlers can use them while the client refresh is still
        /// running.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.promociones);

            initToolBar();

            _service = new UsuarioService();

            promocion = FindViewById<TextView>(Resource.Id.editTextPromocion);

            ClienteUtilsAndroid.RateApp(this);

            await ClienteUtilsAndroid.actualizarCliente();
        }

        [Java.Interop.Export("btn_validate_phone")]
        public void btn_validate_phone(View v)
        {
            Intent intent1 = new Intent(this, typeof(PhoneValidationActivity));
            StartActivity(intent1);
        }

        [Java.Interop.Export("button_promociones")]
        public async void button_promociones(View v)
        {
            // One non-cancelable progress dialog, shown only around the service calls and
            // dismissed after each.
            ProgressDialog pr = new ProgressDialog(this);
            pr.SetMessage("Procesando petición");
            pr.SetCancelable(false);

            // The client is refreshed before the checks so they read current validation flags.
            await ClienteUtilsAndroid.actualizarCliente();

            // Email counts as validated only when email_validado is exactly 1.
            if (Constants.cliente.email_validado != 1)
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle("Aviso");
                alert.SetMessage("Para usar códigos promocionales es necesario que valides tu email.");
                alert.SetPositiveButton("Validar email", async (senderAlert, args) =>
                {
                    bool resultado = false;

                    pr.Show();

                    // Asks the service to send a validation email; a false result shows an error
                    // toast.
                    resultado = await _service.Validacion();

                    pr.Dismiss();

                    if (resultado)
                    {
                        AlertDialog.Builder alert2 = new AlertDialog.Builder(this);
                        alert2.SetTitle("Email enviado");
                        alert2.SetMessage("Te hemos enviado un email para que confirmes tu cuenta :)");
                        alert2.SetPositiveButton("Aceptar", (senderAlert2, args2) => { });

                        Dialog dialog2 = alert2.Create();
                        dialog2.Show();
                    }
                    else
                    {
                        Toast.MakeText(this, "Error al validar el email.", ToastLength.Short).Show();
                    }
                });
                alert.SetNegativeButton("Aceptar", (senderAlert, args) => { });

                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else if (!Constants.cliente.telefono_validado)
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle("Error");
                alert.SetMessage("Tienes que validar tu teléfono para poder activar un código promocional.");
                alert.SetPositiveButton("Aceptar", (senderAlert2, args2) => { });

                Dialog dialog2 = alert.Create();
                dialog2.Show();
            }
            else
            {

                if (!string.IsNullOrEmpty(promocion.Text))
                {
                    // This exact text sets Constants.ee_mode and closes the screen without calling
                    // the service.
                    if (promocion.Text == "PAPALANÍ")
                    {
                        Constants.ee_mode = true;
                        Toast.MakeText(this, "GÜÍ", ToastLength.Long).Show();
                        Finish();
                    }
                    else
                    {
                        string resultado;

                        pr.Show();

                        resultado = await _service.Promociones(promocion.Text);

                        pr.Dismiss();

                        // An "OK" reply closes the screen; any other non-empty reply is shown to
                        // the user as is, and an empty or null reply is reported as an invalid
                        // code.
                        if (!string.IsNullOrEmpty(resultado))
                        {
                            if (resultado == "OK")
                            {
                                Toast.MakeText(this, "¡Código válido!", ToastLength.Short).Show();
                                Finish();
                            }
                            else
                            {
                                Toast.MakeText(this, resultado, ToastLength.Short).Show();
                            }

                        }
                        else
                        {
                            Toast.MakeText(this, "El código introducido no es válido", ToastLength.Short).Show();
                        }
                    }
                }
                else
                {
                    Toast.MakeText(this, "Debes introducir un código para poder usarlo", ToastLength.Long).Show();
                }
            }
        }
    }
}
