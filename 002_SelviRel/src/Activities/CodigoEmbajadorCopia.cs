/*
 * Shows the same referral-code screen as CodigoEmbajadorActivity, but on a plain AppCompatActivity
 * with a close icon that finishes it, and it can load the client itself. OnCreate starts
 * ObtenerUsuario, which fetches client data through UsuarioService only when the static
 * RalsaRex.Constants.cliente is null and stores the result there. Only after that does it bind the
 * code text and the share button. The contacts button and permission checks follow the same
 * request-and-return-false pattern as the other screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Runtime;
using Android.Widget;
using System.Net.Http;

using Android.Views;

using Android.Content.PM;
using Android.Support.V7.Widget.Helper;

using Android.Support.V4.App;
using Android.Support.V4.Content;

using RalsaRex.Enums;
using RalsaRex.Services;

namespace SelviRel.Activities
{
    [Activity(Label = "CodigoEmbajadorCopia", Theme = "@style/AppTheme")]
    public class CodigoEmbajadorCopia : AppCompatActivity
    {
        private static readonly int REQUEST_READ_CONTACTS = 0;
        private static readonly int REQUEST_WRITE_CONTACTS = 1;
        
        private TextView _embajador;
        private Button _btnCompartirEmbajador;
        private ImageView _icEliminar;

        private IUsuarioService _usuarioService;

        private Android.Support.V7.Widget.Toolbar toolbar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.codigo_embajador);

            Window.SetSoftInputMode(SoftInput.AdjustResize);

            _icEliminar = FindViewById<ImageView>(Resource.Id.imageViewIcEliminar);
            _icEliminar.Click += delegate
            {
                this.Finish();
            };
            // ObtenerUsuario is async void, so OnCreate returns while the fetch may still be
            // running.
            ObtenerUsuario();
        }

        private async void ObtenerUsuario()
        {
            ProgressDialog dialog = new ProgressDialog(this);
            dialog.SetMessage("Cargando...");
            // SetCancelable is not called, so this dialog keeps the default cancelable behaviour
            // while the fetch runs.
            dialog.Show();

            _usuarioService = new UsuarioService();

            // The fetched client is kept in the static field, so later visits here, and screens
            // that read Constants.cliente directly, skip the network call.
            if (RalsaRex.Constants.cliente == null)
            {
                RalsaRex.Constants.cliente = await _usuarioService.GetClientData();
            }
            dialog.Dismiss();

            _embajador = this.FindViewById<TextView>(Resource.Id.textViewCodeEmbajador);
            // If GetClientData yields null, reading embajador throws here, after the dialog is
            // already gone.
            _embajador.Text = RalsaRex.Constants.cliente.embajador;

            _btnCompartirEmbajador = this.FindViewById<Button>(Resource.Id.btnCompartirEmbajador);
            // The share handler is attached only after the data is loaded, so taps before that do
            // nothing.
            _btnCompartirEmbajador.Click += delegate
            {
                Intent sendIntent = new Intent();
                sendIntent.SetAction(Intent.ActionSend);
                string copy_embajador = "Tu amigo " + RalsaRex.Constants.cliente.nombre + " quiere compartir su código embajador contigo " + char.ConvertFromUtf32(0x1F600) + ". Utilízalo en tu aplicación Fenranex y conseguirás 1€ de saldo para jugar en Loterías y Apuestas del Estado. Descarga la App en " + char.ConvertFromUtf32(0x1F449) + " www.appsorteos.example y canjea el código " + RalsaRex.Constants.cliente.embajador + " en promociones";
                sendIntent.PutExtra(Intent.ExtraText, copy_embajador);
                sendIntent.SetType("text/plain");
                StartActivity(sendIntent);
            };
        }

        [Java.Interop.Export("btn_contacts")]
        public void btn_contacts(View v)
        {
            ProgressDialog dialog = new ProgressDialog(this);
            dialog.SetMessage("Cargando contactos...");
            dialog.SetCancelable(false);
            dialog.Show();
            
            // As in CodigoEmbajadorActivity, the read check runs first, and a missing read
            // permission keeps the write check from being reached.
            if ((CheckPermissionReadContacts()&&CheckPermissionWriteContacts()))
            {
                Intent nextActivity = new Intent(this, typeof(ContactsActivity));
                
                StartActivity(nextActivity);
            }
            dialog.Dismiss();
        }

        public bool CheckPermissionReadContacts()
        {
            // Runtime permission prompts exist only from API 23 (M); earlier versions return true.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return true;
            }

            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadContacts) != Android.Content.PM.Permission.Granted)
            {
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

            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteContacts) != Android.Content.PM.Permission.Granted)
            {
                // Request code 0 matches REQUEST_READ_CONTACTS, so both requests report under the
                // same code.
                ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.WriteContacts }, 0);
                return false;
            }
            return true;
        }

    }
}
