/*
 * Runs the update screen. OnCreate fetches the release notes and the version number from
 * ActualizacionService and shows them. One button opens the APK URL in an external app. Another
 * downloads it in-app through UpdateUtils, but only once read and write storage permissions are
 * granted. A permission request ends in OnRequestPermissionsResult, which retries the download
 * after a grant. The continue button loads the saved login and the client data. It opens
 * MainActivity if a client comes back and Home if not.
 */
using System;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using Java.Interop;
using Java.IO;

namespace SelviRel.Activities
{
    [Activity(Theme = "@style/AppTheme", Label = "UpdateActivity")]
    public class UpdateActivity : BaseActivity
    {
        /// <summary>
        /// Request codes that OnRequestPermissionsResult matches to recognize this screen's storage
        /// requests.
        /// </summary>
        private static readonly int REQUEST_WRITE_EXTERNAL_STORAGE = 0;
        private static readonly int REQUEST_READ_EXTERNAL_STORAGE = 1;
        private static IActualizacionService _service;
        TextView VersionTXT;
        TextView novedadesTXT;
        private List<Actualizacion> actualizacion;
        private ProgressDialog dialog;
        private string getname;
        private string gettype;
        private static string[] PERMISSIONS_STORAGE = {Manifest.Permission.WriteExternalStorage, Manifest.Permission.ReadExternalStorage};
        private static IUsuarioService _userService;
        private UpdateUtils updateUtils;
        /// <summary>
        /// Set once a grant arrives, so DownloadFile skips the permission checks from then on.
        /// </summary>
        private bool permissionsGranted;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.updatelayout);

            initToolBar();

            _service = new ActualizacionService();

            // The views are filled only after both service calls complete.
            actualizacion = await _service.ObtenerNovedades();
            string numVersion;
            string novedades;

            numVersion = await _service.ObtenerVersion();
            novedades = "";
            // Each note ends with a newline; for example, notes "A" and "B" become "A\nB\n".
            foreach (Actualizacion item in actualizacion)
            {
                novedades += item.novedades + System.Environment.NewLine;
            }

            VersionTXT = FindViewById<TextView>(Resource.Id.version);
            novedadesTXT = FindViewById<TextView>(Resource.Id.novedades);

            var actualizarButton = FindViewById<TextView>(Resource.Id.button_actualizar);
            actualizarButton.Click += UpdateActivity_Click;

            VersionTXT.Text = "Versión " + numVersion;
            novedadesTXT.Text = novedades;
        }

        private void UpdateActivity_Click(object sender, EventArgs e)
        {
            // Opens the APK on the host URL in whatever app handles the view intent. If no app
            // resolves it, the tap does nothing.
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(ApiUtils.GetHostURL() + "loteriacalnonex.apk"));
            if (intent.ResolveActivity(PackageManager) != null)
            {
                StartActivity(intent);
            }
        }

        public bool checkPermissionReadStorage()
        {
            // Below API 23 (Marshmallow), storage permissions are granted at install time.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                return true;

            // Requests the permission and returns false; the user's answer arrives later in
            // OnRequestPermissionsResult.
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.ReadExternalStorage) != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new string[] { Manifest.Permission.ReadExternalStorage }, REQUEST_READ_EXTERNAL_STORAGE);
                return false;
            }
            return true;
        }

        public bool checkPermissionWriteStorage()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                return true;

            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.WriteExternalStorage) != Permission.Granted)
            {
                // Same pattern as checkPermissionReadStorage, but for write access and with its
                // own request code.
                ActivityCompat.RequestPermissions(this, new string[] { Manifest.Permission.WriteExternalStorage }, REQUEST_WRITE_EXTERNAL_STORAGE);
                return false;
            }
            return true;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == REQUEST_WRITE_EXTERNAL_STORAGE || requestCode == REQUEST_READ_EXTERNAL_STORAGE)
            {
                // Only the first result is checked. A grant sets the flag and retries the
                // download, and a denial does nothing.
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    permissionsGranted = true;
                    DownloadFile();
                }
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        [Export("descargar_update")]
        public void descargar_update(View v)
        {
            // Each check may start a request. DownloadFile then runs at once and goes ahead only
            // if both permissions are already granted; otherwise the grant callback starts it.
            checkPermissionReadStorage();
            checkPermissionWriteStorage();
            DownloadFile();
        }

        private async void DownloadFile()
        {
            if (permissionsGranted || (checkPermissionReadStorage() && checkPermissionWriteStorage()))
            {
                ProgressDialog progressDialog = new ProgressDialog(this);
                progressDialog.SetMessage("Descargando....");
                progressDialog.SetCancelable(false);
                progressDialog.Show();

                // Created on the first download and reused after that.
                if (updateUtils == null)
                {
                    updateUtils = new UpdateUtils(this);
                }

                await updateUtils.DownloadApkAsync();

                progressDialog.Dismiss();
            }
            
        }

        [Export("continue_home")]
        public void continue_home(View v)
        {
            _userService = new UsuarioService();
            // Reads the saved login and hands it to GoToMainScreen, which also fetches the client.
            Usuario user = UserCredentials.GetUserLogin(this);
            GoToMainScreen(user);
        }
        void WebClient_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            dialog.Progress = e.ProgressPercentage;

            if (e.ProgressPercentage == 100)
            {
                dialog.Hide();
            }
        }

        private async void GoToMainScreen(Usuario user)
        {
            Constants.user = user;
            // The client fetched here is stored globally, and it decides the next screen:
            // MainActivity if present, Home if null.
            Cliente cliente = await _userService.GetClientData();
            Constants.cliente = cliente;

            Intent intent;
            if (RalsaRex.Constants.cliente != null)
            {
                intent = new Intent(this, typeof(MainActivity));
                StartActivity(intent);
                Finish();
            }
            else
            {
                intent = new Intent(Android.App.Application.Context, typeof(Home));
                StartActivity(intent);
                Finish();
            }
        }
    }
}
