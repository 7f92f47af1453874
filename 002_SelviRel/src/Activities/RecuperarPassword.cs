/*
 * Runs the password-recovery screen. The user enters an email, and the button sends it to
 * UsuarioService.RecuperarPassword behind a non-cancelable progress dialog. A true result closes
 * the screen and confirms that the email was sent. A false result keeps the screen open so the
 * user can correct the address.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using RalsaRex.Services;
using Java.Interop;

namespace SelviRel.Activities
{
    [Activity(Theme = "@style/AppTheme", Label = "RecuperarPassword")]
    public class RecuperarPassword : BaseActivity
    {
        private static IUsuarioService _service;
        EditText Email;
        ProgressDialog pr;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.recuperarpasswordlayout);
            initToolBar();

            _service = new UsuarioService();
            Email = (EditText) FindViewById(Resource.Id.email);

            pr = new ProgressDialog(this);
            pr.SetMessage("Procesando solicitud");
            pr.SetCancelable(false);

        }

        [Export("button_recuperar_pass")]
        public async void button_recuperar_pass(View v)
        {
            // Only an exactly empty field is rejected here; any other text is passed to the
            // service as it is.
            if (Email.Text == "")
            {
                Toast.MakeText(this, "Debes introducir el email para recuperar la contraseña", ToastLength.Long).Show();
                return;
            }

            pr.Show();
            bool sendMail = await _service.RecuperarPassword(Email.Text);
            pr.Dismiss();

            // Every false result gets the same "check your data" message, whatever the reason for
            // the failure.
            if (sendMail)
            {
                Finish();
                Toast.MakeText(this, "Te hemos enviado el email, sigue los pasos que te hemos puesto para restaurar tu contraseña",
                    ToastLength.Long).Show();
            }
            else
            {
                Toast.MakeText(this, "Comprueba que los datos introducidos son correctos", ToastLength.Long).Show();
            }
        }
    }
}
