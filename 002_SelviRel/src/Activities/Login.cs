/*
 * Signs the user in by email or DNI and password, by Google or by Facebook, all through
 * IUsuarioService. Each path that gets a user back stores it with UserCredentials, sets
 * Constants.user and opens MainActivity on a fresh task, finishing this screen. Google goes
 * button, sign-in intent, OnActivityResult, auth-code exchange, LoginGoogle; Facebook results
 * reach FacebookCallBack because OnActivityResult forwards every result to the callback manager.
 * The service is static, so the nested callback class can use it without a reference to this
 * activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Models;
using RalsaRex.Services;
using Java.Interop;
using System;
using Xamarin.Facebook;
using Xamarin.Facebook.AppEvents;
using Xamarin.Facebook.Login;
using Xamarin.Facebook.Login.Widget;
using Android.Support.V7.Widget;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Auth.Api;
using Android.Gms.Tasks;


namespace SelviRel.Activities
{
    [Activity(Theme = "@style/AppTheme", Label = "Login")]
    public class Login : BaseActivity
    {
        private static IUsuarioService _service;
        Android.Support.V7.Widget.Toolbar toolbar;
        EditText Email, Password;
        ICallbackManager callbackManager;
        private Button btn_google;
        private GoogleSignInClient googleClient;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_login);
            initToolBar();

            // The Facebook SDK is initialised before the login button below is wired to the
            // callback manager.
            FacebookSdk.SdkInitialize(ApplicationContext);
            AppEventsLogger.ActivateApp(Application);

            btn_google = FindViewById<Button>(Resource.Id.btn_google);
            btn_google.Click += Btn_google_Click;
            // The Google client is built here, so the button handler has it on the first tap.
            InitializeGoogleLogin();

            _service = new UsuarioService();

            Email = (EditText)FindViewById(Resource.Id.editText_email_login);
            Password = (EditText)FindViewById(Resource.Id.editText_password_login);

            LoginButton loginButton = (LoginButton)FindViewById(Resource.Id.login_button);
            // Only the email permission is requested from Facebook.
            loginButton.SetReadPermissions("email");
            callbackManager = CallbackManagerFactory.Create();
            loginButton.RegisterCallback(callbackManager, new FacebookCallBack(this));

        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Success is judged by whether a signed-in account exists, not by the result code;
            // with none, the Google path stops here.
            if (requestCode == Constants.REQUEST_CODE_GOOGLE)
            {
                GoogleSignInAccount signInAccount = GoogleSignIn.GetLastSignedInAccount(this);

                if (signInAccount != null)
                {
                    LoginGoogle(signInAccount.ServerAuthCode);
                }
            }

            // Every result, Google's included, is also forwarded to Facebook's callback manager,
            // which is how FacebookCallBack gets called.
            callbackManager.OnActivityResult(requestCode, (int)resultCode, data);

        }

        private async void Btn_google_Click(object sender, EventArgs e)
        {
            var intent = googleClient.SignInIntent;
            StartActivityForResult(intent, Constants.REQUEST_CODE_GOOGLE);

        }

        private void InitializeGoogleLogin()
        {

            // Asks for an ID token and a server auth code for the same server client id, plus
            // profile and email; the auth code is what OnActivityResult passes to LoginGoogle.
            GoogleSignInOptions gso = new GoogleSignInOptions
                .Builder(Android.Gms.Auth.Api.SignIn.GoogleSignInOptions.DefaultSignIn)
                .RequestIdToken(Resources.GetString(Resource.String.server_client_id))
                .RequestServerAuthCode(Resources.GetString(Resource.String.server_client_id))
                .RequestProfile()
                .RequestEmail()
                .Build();

            googleClient = GoogleSignIn.GetClient(this, gso);

        }

        private async void LoginGoogle(string authCodeServer)
        {

            // The auth code is exchanged for an access token before the dialog appears; that
            // token, not the code, is sent to the login call.
            string accessToken = await _service.GetGoogleAccessToken(authCodeServer, Resources.GetString(Resource.String.server_client_id));
            ProgressDialog pr = new ProgressDialog(this);
            pr.SetMessage("Iniciando sesión");
            pr.SetCancelable(false);
            pr.Show();

            var usuario = await _service.LoginGoogle(accessToken);

            pr.Dismiss();

            if (usuario != null)
            {
                // Social logins store no email or password; the Google access token is kept in
                // token_facebook.
                usuario.email = "";
                usuario.password = "";
                usuario.token_facebook = accessToken;
                UserCredentials.SaveUserLogin(usuario, this);
                Constants.user = usuario;

                Intent i = new Intent(this, typeof(MainActivity));
                // ClearTask with NewTask drops this screen and the activities under it, so Back
                // from MainActivity does not return here.
                i.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                StartActivity(i);
                Finish();
            }
            else
            {
                Android.Widget.Toast.MakeText(this, "Error al iniciar sesión con Google", Android.Widget.ToastLength.Long).Show();
            }


        }

        [Export("button_login")]
        public async void button_login(View v)
        {
            // Checks run in order, so the length test only sees a non-empty email with a non-empty
            // password; "abc" is rejected as shorter than 6.
            if (Email.Text == "" && Password.Text == "")
            {
                Android.Widget.Toast.MakeText(this, "Los campos Email o Dni y Contraseña son obligatorios para iniciar sesión", Android.Widget.ToastLength.Long).Show();
            }
            else if (Email.Text == "" && Password.Text != "")
            {
                Android.Widget.Toast.MakeText(this, "El campo Email o Dni es obligatorio para iniciar sesión", Android.Widget.ToastLength.Long).Show();
            }
            else if (Email.Text != "" && Password.Text == "")
            {
                Android.Widget.Toast.MakeText(this, "El campo Contraseña es obligatorio para iniciar sesión", Android.Widget.ToastLength.Long).Show();
            }
            else if (Password.Text.Length < 6)
            {
                Android.Widget.Toast.MakeText(this, "La contraseña debe tener como mínimo 6 caracteres", Android.Widget.ToastLength.Long).Show();
            }
            else
            {
                ProgressDialog pr = new ProgressDialog(this);
                pr.SetMessage("Iniciando sesión");
                pr.SetCancelable(false);
                pr.Show();

                var usuario = await _service.IniciarSesion(Email.Text, Password.Text);

                pr.Dismiss();

                if (usuario != null)
                {

                    // A cliente_id of "-1" gets a server-busy alert and no login.
                    if (usuario.cliente_id == "-1")
                    {

                        Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                        alert.SetTitle("Ups..");
                        alert.SetMessage("Parece que nuestro servidor va un poco saturado." + System.Environment.NewLine +
                            "Estamos trabajando para que todo vuelva a la normalidad.");
                        alert.SetNeutralButton("Aceptar", (senderAlert, args) => { });

                        Dialog dialog = alert.Create();
                        dialog.Show();
                    }
                    else
                    {
                        // The typed email and password are stored with the user, with an empty
                        // token_facebook.
                        usuario.email = Email.Text;
                        usuario.password = Password.Text;
                        usuario.token_facebook = "";
                        UserCredentials.SaveUserLogin(usuario, this);
                        Constants.user = usuario;
                        Intent i = new Intent();
                        i = new Intent(this, typeof(MainActivity));
                        i.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                        StartActivity(i);
                        Finish();
                    }
                }
                else
                {
                    Android.Widget.Toast.MakeText(this, "Comprueba que los datos introducidos son correctos", Android.Widget.ToastLength.Long).Show();
                }
            }
        }

        [Export("button_recuperar_pass")]
        public void button_recuperar_pass(View v)
        {
            Intent i = new Intent(this, typeof(RecuperarPassword));
            StartActivity(i);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's Home arrow behaves as Back.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        /// <summary>
        /// Receives the LoginButton's outcome; it keeps the activity because it needs it to show
        /// dialogs and start MainActivity.
        /// </summary>
        private class FacebookCallBack : Java.Lang.Object, IFacebookCallback
        {

            private Android.App.Activity activity = null;
            public FacebookCallBack(Android.App.Activity activity)
            {
                this.activity = activity;
            }

            /// <summary>
            /// Cancel and error leave the screen unchanged, with no message.
            /// </summary>
            public void OnCancel()
            {
            }

            public void OnError(FacebookException p0)
            {
            }

            public void OnSuccess(Java.Lang.Object p0)
            {
                // The result is cast to LoginResult, and its access token string is what the
                // service receives.
                LoginResult result = (LoginResult)p0;
                loginFacebook(result.AccessToken.Token);

            }

            public async void loginFacebook(string token_fb)
            {
                ProgressDialog pr = new ProgressDialog(activity);
                pr.SetMessage("Iniciando sesión");
                pr.SetCancelable(false);
                pr.Show();

                var usuario = await _service.IniciarSesionFB(token_fb);

                pr.Dismiss();

                if (usuario != null)
                {
                    // As with Google, no email or password is stored; the Facebook token goes into
                    // token_facebook.
                    usuario.email = "";
                    usuario.password = "";
                    usuario.token_facebook = token_fb;
                    UserCredentials.SaveUserLogin(usuario, activity);
                    Constants.user = usuario;
                    Intent i = new Intent();
                    i = new Intent(activity, typeof(MainActivity));
                    i.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                    activity.StartActivity(i);
                    activity.Finish();
                }
                else
                {
                    Android.Widget.Toast.MakeText(activity, "Error al iniciar sesión con Facebook", Android.Widget.ToastLength.Long).Show();
                }
            }
        }
    }
}
