/*
 * Shows the referral code held in RalsaRex.Constants.cliente and shares an invitation text built
 * from it through a plain-text ACTION_SEND intent. The exported btn_contacts handler opens
 * ContactsActivity, but only when both contact permissions are already granted. On API 23 and
 * above, each check requests a missing permission and returns false at once, so that tap ends
 * without leaving the screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;

namespace SelviRel.Activities
{
    /// <summary>
    /// Referral-code screen with a toolbar; it expects RalsaRex.Constants.cliente to be
    /// loaded already.
    /// </summary>
    [Activity(Label = "CodigoEmbajadorActivity", Theme = "@style/AppTheme")]
    public class CodigoEmbajadorActivity : BaseActivity
    {
        private static readonly int REQUEST_READ_CONTACTS = 0;
        private static readonly int REQUEST_WRITE_CONTACTS = 1;

        TextView _embajador;
        Button _btnCompartirEmbajador;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.codigo_embajador);
            Window.SetSoftInputMode(SoftInput.AdjustResize);
            initToolBar();

            string fragment;
            try
            {
                // A missing Extras bundle or a missing "fragment" key makes this chain throw, and
                // the catch maps both cases to "Error".
                fragment = this.Intent.Extras.GetString("fragment").Trim() ?? "Error";
            }
            catch
            {
                fragment = "Error";
            }

            _embajador = this.FindViewById<TextView>(Resource.Id.textViewCodeEmbajador);
            // Reads the static client directly, so a null cliente throws here during OnCreate.
            _embajador.Text = RalsaRex.Constants.cliente.embajador;

            _btnCompartirEmbajador = this.FindViewById<Button>(Resource.Id.btnCompartirEmbajador);
            _btnCompartirEmbajador.Click += delegate
            {
                Intent sendIntent = new Intent();
                sendIntent.SetAction(Intent.ActionSend);
                // The text is built inside the handler, so the name and code are read at tap time.
                // The two ConvertFromUtf32 calls turn code points above U+FFFF into two-char
                // surrogate-pair strings.
                string copy_embajador = "Tu amigo " + RalsaRex.Constants.cliente.nombre + " quiere compartir su código embajador contigo " + char.ConvertFromUtf32(0x1F600) + ". Utilízalo en tu aplicación Fenranex y conseguirás 1€ de saldo para jugar en Loterías y Apuestas del Estado. Descarga la App en " + char.ConvertFromUtf32(0x1F449) + " www.appsorteos.example y canjea el código " + RalsaRex.Constants.cliente.embajador + " en promociones";
                sendIntent.PutExtra(Intent.ExtraText, copy_embajador);
                sendIntent.SetType("text/plain");
                StartActivity(sendIntent);
            };
        }


        /// <summary>
        /// Export publishes the method to Java under the name btn_contacts, which lets a layout
        /// onClick attribute reach it.
        /// </summary>
        [Java.Interop.Export("btn_contacts")]
        public void btn_contacts(View v)
        {
            ProgressDialog dialog = new ProgressDialog(this);
            dialog.SetMessage("Cargando contactos...");
            dialog.SetCancelable(false);
            // The dialog is shown and dismissed within this one call, since StartActivity returns
            // without waiting for ContactsActivity.
            dialog.Show();

            // The && short-circuits: while read access is missing, write access is not checked or
            // requested, so at most one permission prompt appears per tap.
            if ((CheckPermissionReadContacts()&&CheckPermissionWriteContacts()))
            {
                Intent nextActivity = new Intent(this, typeof(ContactsActivity));

                StartActivity(nextActivity);
            }
            dialog.Dismiss();
        }

        public bool CheckPermissionReadContacts()
        {
            // Below API 23 (M), permissions are granted at install time, so there is nothing to
            // ask.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return true;
            }

            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadContacts) != Permission.Granted)
            {
                // RequestPermissions answers asynchronously; returning false keeps this tap from
                // navigating before the user decides.
                ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.ReadContacts }, REQUEST_READ_CONTACTS);
                return false;
            }
            return true;
        }
        public bool CheckPermissionWriteContacts()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return true;
            }

            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteContacts) != Permission.Granted)
            {
                // The request code here is the literal 0, the same value as REQUEST_READ_CONTACTS.
                ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.WriteContacts }, 0);
                return false;
            }
            return true;
        }

    }
}
