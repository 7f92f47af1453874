/*
 * Runs registration with three paths: email and password, Google sign-in, or Facebook login. Each
 * path calls UsuarioService, saves the returned user through UserCredentials, and stores it in
 * RalsaRex.Constants.user. It then opens MainActivity and finishes this screen. Google sign-in
 * starts the account picker and picks up the result in OnActivityResult. It then exchanges the
 * server auth code for an access token before logging in. Facebook results also come through
 * OnActivityResult, which passes them to the callback manager. The manager then invokes the nested
 * FacebookCallBack.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Models;
using RalsaRex.Services;
using Java.Interop;
using Xamarin.Facebook;
using Xamarin.Facebook.AppEvents;
using Xamarin.Facebook.Login;
using Xamarin.Facebook.Login.Widget;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Tasks;
using Org.Json;

namespace SelviRel.Activities
{
    [Activity(Theme = "@style/AppTheme", Label = "Registro")]
    public class Registro : BaseActivity
    {
        /// <summary>
        /// Static so the nested FacebookCallBack can reach the service without a reference to this
        /// activity.
        /// </summary>
        private static IUsuarioService _service;
        EditText Email;
        EditText Password;
        EditText Nombre;
        /// <summary>
        /// Must receive every activity result, or the Facebook login button never gets its
        /// response.
        /// </summary>
        ICallbackManager callbackManager;

        private Button btn_google;
        private GoogleSignInClient googleClient;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.registrolayout);
            initToolBar();

            _service = new UsuarioService();
            Nombre = (EditText) FindViewById(Resource.Id.nombre);
            Email = (EditText)FindViewById(Resource.Id.email);
            Password = (EditText)FindViewById(Resource.Id.password);

            // The SDK is initialized before the LoginButton is looked up and registered.
            FacebookSdk.SdkInitialize(ApplicationContext);
            AppEventsLogger.ActivateApp(Application);

            btn_google = FindViewById<Button>(Resource.Id.btn_google);
            btn_google.Click += Btn_google_Click;

            // googleClient must exist before Btn_google_Click can run.
            InitializeGoogleLogin();

            var loginFacebook = (LoginButton)FindViewById(Resource.Id.login_button);
            loginFacebook.SetReadPermissions("email");

            callbackManager = CallbackManagerFactory.Create();
            loginFacebook.RegisterCallback(callbackManager, new FacebookCallBack(this));

        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The account is read from GoogleSignIn's last signed-in state, not from the result
            // intent. If it is null, as after a cancelled picker, nothing happens and no message
            // is shown.
            if (requestCode == Constants.REQUEST_CODE_GOOGLE)
            {
                GoogleSignInAccount signInAccount = GoogleSignIn.GetLastSignedInAccount(this);

                if (signInAccount != null)
                {
                    LoginGoogle(signInAccount.ServerAuthCode);
                }
            }

            // Forwarded for every request code, including Google's, so the Facebook manager sees
            // its own results.
            callbackManager.OnActivityResult(requestCode, (int) resultCode, data);
        }

        private async void Btn_google_Click(object sender, EventArgs e)
        {
            // The picker's result comes back to OnActivityResult under REQUEST_CODE_GOOGLE.
            Intent signInIntent = googleClient.SignInIntent;
            StartActivityForResult(signInIntent, Constants.REQUEST_CODE_GOOGLE);
        }

        private void InitializeGoogleLogin()
        {
            // The same client ID is used for the ID token and for the server auth code, which
            // LoginGoogle later exchanges for an access token.
            GoogleSignInOptions gso = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn)
                .RequestIdToken(Resources.GetString(Resource.String.GOOGLE_CLIENT_ID_ANDROID))
                .RequestServerAuthCode(Resources.GetString(Resource.String.GOOGLE_CLIENT_ID_ANDROID))
                .RequestProfile()
                .RequestEmail()
                .Build();

            googleClient = GoogleSignIn.GetClient(this, gso);
        }

        private async void LoginGoogle(string authCodeServer)
        {
            // The token exchange finishes before the progress dialog appears, so the dialog covers
            // only the login call.
            string accessToken = await _service.GetGoogleAccessToken(authCodeServer, Resources.GetString(Resource.String.GOOGLE_CLIENT_ID_ANDROID));

            ProgressDialog pr = new ProgressDialog(this);
            pr.SetMessage("Iniciando sesión");
            pr.SetCancelable(false);
            pr.Show();
            Usuario user = await _service.LoginGoogle(accessToken);
            pr.Dismiss();

            if (user != null)
            {
                // Social logins are saved with an empty email and password and with the token in
                // token_facebook. The Google path follows the same pattern as the Facebook
                // callback.
                user.email = "";
                user.password = "";
                user.token_facebook = accessToken;
                UserCredentials.SaveUserLogin(user, this);

                RalsaRex.Constants.user = user;

                Intent inte = new Intent(this, typeof(MainActivity));
                // Finish after starting MainActivity takes this screen off the stack, so Back does
                // not return to registration.
                inte.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                StartActivity(inte);
                Finish();
            }
            else
            {
                Toast.MakeText(this, "Error al registrarse con Google", ToastLength.Long).Show();
            }
        }
        
        [Export("button_terminos")]
        public void button_terminos(View v)
        {
            Intent intent = new Intent(this, typeof(WebViewGenerica));
            intent.PutExtra("url", Constants.TERMINOS_URL);
            intent.PutExtra("titulo", "Términos y condiciones");
            StartActivity(intent);
        }

        [Export("button_registro")]
        public async void button_registro(View v)
        {
            // Validation order: any empty field first, then length. For example, "abc12" (5
            // characters) is rejected and "abc123" is accepted.
            if (Email.Text == "" || Password.Text == "" || Nombre.Text == "")
            {
                Toast.MakeText(this, "Todos los campos son obligatorios para poder registrarte", ToastLength.Long).Show();
            }
            else if (Password.Text.Length < 6)
            {
                Toast.MakeText(this, "La contraseña debe tener como mínimo 6 caracteres", ToastLength.Long).Show();
            }
            else
            {
                ProgressDialog pr = new ProgressDialog(this);
                pr.SetMessage("Registrando usuario");
                pr.SetCancelable(false);
                pr.Show();
                Usuario user = await _service.Registro(Nombre.Text, Email.Text, Password.Text);
                pr.Dismiss();

                // The service signals a failed registration with cliente_id "-1" and puts the
                // message to show in excepcion.
                if (user.cliente_id == "-1")
                {
                    Toast.MakeText(this, user.excepcion, ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(this, "Bienvenido, " + Nombre.Text, ToastLength.Short).Show();
                    // Email registrations save the typed email and password with an empty
                    // token_facebook, the reverse of the social-login paths.
                    user.email = Email.Text;
                    user.password = Password.Text;
                    user.token_facebook = "";
                    UserCredentials.SaveUserLogin(user, this);

                    RalsaRex.Constants.user = user;

                    Intent inte = new Intent(Android.App.Application.Context, typeof(MainActivity));
                    inte.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    StartActivity(inte);
                    Finish();
                }
            }
        }

        /// <summary>
        /// The toolbar's home arrow acts like the Back button.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            if (id == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Holds the activity so it can show dialogs, start MainActivity and finish the screen.
        /// Cancel and error return without doing anything, so the user stays on registration.
        /// </summary>
        class FacebookCallBack : Java.Lang.Object, IFacebookCallback
        {
            private Activity activity;

            public FacebookCallBack(Activity activity)
            {
                this.activity = activity;
            }

            public void OnCancel()
            {
                return;
            }

            public void OnError(FacebookException p0)
            {
                return;
            }

            public void OnSuccess(Java.Lang.Object p0)
            {
                // The cast assumes the Facebook SDK delivers a LoginResult to OnSuccess.
                LoginResult result = (LoginResult)p0;
                loginFacebook(result.AccessToken.Token);
            }

            public async void loginFacebook(string token_fb)
            {
                ProgressDialog pr = new ProgressDialog(activity);
                pr.SetMessage("Iniciando sesión");
                pr.SetCancelable(false);
                pr.Show();
                // Uses the static _service that the enclosing activity set in OnCreate.
                Usuario user = await _service.IniciarSesionFB(token_fb);
                pr.Dismiss();

                if (user != null)
                {
                    user.email = "";
                    user.password = "";
                    user.token_facebook = token_fb;
                    UserCredentials.SaveUserLogin(user, activity);

                    RalsaRex.Constants.user = user;

                    Intent inte = new Intent(activity, typeof(MainActivity));
                    inte.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    activity.StartActivity(inte);
                    activity.Finish();
                }
                else
                {
                    Toast.MakeText(activity, "Error al iniciar sesión con Facebook", ToastLength.Long).Show();
                }
            }
        }

    }
}
