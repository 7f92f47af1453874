/*
 * Runs both the fingerprint unlock screen and the fingerprint setting, chosen by the "activity"
 * extra. With "splash" it shows the prompt layouts and reacts to the authenticator's callbacks.
 * With "settings" it shows a toolbar and a checkbox that stores whether fingerprint login is on.
 * The authenticator is created in OnCreate, started in OnResume and stopped in OnPause. A
 * recognised print on the splash plays a GIF once and then opens MainActivity.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using SelviRel.utils;
using RalsaRex.Services;
using Xamarin.Android.Fingerprint;
using View = Android.Views.View;


namespace SelviRel.Activities.Security
{
    [Activity(Label = "Seguridad", Theme = "@style/AppTheme")]
    public class FingerprintAuth : BaseActivity, View.IOnClickListener, FingerprintAuthenticator.IFingerprintAuthenticatorCallbacks
    {
        /// <summary>
        /// Assigned only in settings mode. OnClick reads it only for clicks on that checkbox.
        /// </summary>
        private CheckBox checkBoxField;
        private static IUsuarioService _usuarioService;
        private FingerprintAuthenticator _fingerprintAuthenticator;
        /// <summary>
        /// Number of attempts shown to the user. It starts at 5, drops by one for each unrecognised
        /// print, and goes back to 5 after an authentication error.
        /// </summary>
        private int tries;


        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityFingerPrint);

            tries = 5;

            _usuarioService = new UsuarioService();

            // Empty when the extra is missing. In that case neither branch below runs and the
            // layouts keep their default visibility.
            string activity = Intent.HasExtra("activity") ? Intent.GetStringExtra("activity") : "";

            // Created before the mode check, so OnResume and OnPause have an authenticator in both
            // modes.
            CheckFingerPrint();

            if (!string.IsNullOrEmpty(activity) && activity == "splash")
            {
                FindViewById<LinearLayout>(Resource.Id.Layout_FingerPrint).Visibility = ViewStates.Visible;
                FindViewById<LinearLayout>(Resource.Id.LayoutDescripcion).Visibility = ViewStates.Visible;
                FindViewById<LinearLayout>(Resource.Id.Layout_QuestionFingerprint).Visibility = ViewStates.Visible;
                FindViewById<LinearLayout>(Resource.Id.Layout_Desactivado).Visibility = ViewStates.Gone;
            }
            else if (!string.IsNullOrEmpty(activity) && activity == "settings")
            {
                initToolBar();
                checkBoxField = FindViewById<CheckBox>(Resource.Id.checkbox_security);
                checkBoxField.SetOnClickListener(this);
                // The checkbox starts from the stored preference, so it reflects the current
                // setting.
                checkBoxField.Checked = UserCredentials.GetLoginSecurity(this);


                FindViewById<LinearLayout>(Resource.Id.Layout_FingerPrint).Visibility = ViewStates.Gone;
                FindViewById<LinearLayout>(Resource.Id.LayoutDescripcion).Visibility = ViewStates.Gone;
                FindViewById<LinearLayout>(Resource.Id.Layout_QuestionFingerprint).Visibility = ViewStates.Gone;
                FindViewById<LinearLayout>(Resource.Id.Layout_Desactivado).Visibility = ViewStates.Visible;
            }



        }

        private void CheckFingerPrint()
        {
            _fingerprintAuthenticator = new FingerprintAuthenticator(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity, this);

        }

        

        [Java.Interop.Export("button_exit_home")]
        public void button_exit_home(View v)
        {
            CloseSession();

        }

        /// <summary>
        /// Saves the checkbox state on every click, so the stored setting follows the checkbox
        /// immediately.
        /// </summary>
        public void OnClick(View v)
        {
            //Checkbox huella digital
            if (v.Id == Resource.Id.checkbox_security)
            {
                UserCredentials.SaveLoginSecurity(checkBoxField.Checked, this);
            }
        }

        /// <summary>
        /// Clears credentials and starts Home with a cleared task only if logout succeeds.
        /// Otherwise the user stays here and sees a toast.
        /// </summary>
        private async void CloseSession()
        {
            ProgressDialog pr = new ProgressDialog(this);
            pr.SetMessage("Cerrando sesión");
            pr.SetCancelable(false);
            pr.Show();
            bool r = await _usuarioService.Logout();
            pr.Dismiss();
            if (r)
            {
                System.GC.Collect();
                SelviRel.utils.UserCredentials.remove(this);
                RalsaRex.Constants.user = null;
                Intent inIt = new Intent(this, typeof(Home));
                inIt.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.ClearTask | ActivityFlags.NewTask);
                StartActivity(inIt);
                Finish();
            }
            else
            {
                Toast.MakeText(this, "Error al cerrar sesión", ToastLength.Short).Show();
            }
        }

        public void FingerprintNotSupported()
        {
            // Shows the reason and hides the checkbox. Invisible keeps its space, so the layout
            // does not shift.
            DenegarTelefonosSinHuella();
        }

        public void FingerprintsNotEnrolled()
        {
            DenegarHuellaNoHabilitada();
        }

        public void AuthenticationSucceded()
        {
            //Solo acciones en el splash
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("activity")) && Intent.GetStringExtra("activity") == "splash")
            {
                GoToMainAsync();

            }
        }

        public void FingerprintNotRecognized()
        {
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("activity")) && Intent.GetStringExtra("activity") == "splash")
            {
                tries = tries - 1;
                // For example, the first miss takes tries from 5 to 4 and the message reads "Te
                // quedan 4 intentos".
                UpdateUI("Ninguna coincidencia. Inténtelo de nuevo \n(Te quedan " + tries.ToString() + " intentos).");
            }
        }

        public void AuthenticationError(AuthenticationErrorCodes errorCode, string humanReadMessage)
        {
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("activity")) && Intent.GetStringExtra("activity") == "splash")
            {
                // Resets the counter, so the next attempt starts again from 5.
                tries = 5;
                UpdateUI("Demasiados intentos fallidos, desbloqueo inhabilitado. (Para volver a intentarlo debe desbloquear su dispositivo de nuevo)");
            }
        }

        public void AuthenticationHelp(AuthenticationHelpCodes helpCode, string humanReadMessage)
        {
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("activity")) && Intent.GetStringExtra("activity") == "splash")
            {
                // UpdateUI ignores empty text, so a help event leaves the current message
                // unchanged.
                UpdateUI("");
            }

        }

        /// <summary>
        /// Null or empty text is skipped, so the previous message stays on screen.
        /// </summary>
        private void UpdateUI(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                FindViewById<TextView>(Resource.Id.textViewUpdateDialog).Text = text;
            }
        }

        private void DenegarTelefonosSinHuella()
        {
            FindViewById<TextView>(Resource.Id.deviceNotRecognized).Text = "Su dispositivo no está capacitado para un inicio de sesión por huella dactilar";
            FindViewById<CheckBox>(Resource.Id.checkbox_security).Visibility = ViewStates.Invisible;
        }

        private void DenegarHuellaNoHabilitada()
        {
            FindViewById<TextView>(Resource.Id.deviceNotRecognized).Text = "Active el desbloqueo por huella de su dispositivo para acceder a esta funcionalidad";
            FindViewById<CheckBox>(Resource.Id.checkbox_security).Visibility = ViewStates.Invisible;
        }


        protected override void OnResume()
        {
            base.OnResume();
            // Listening for fingerprints starts here and stops in OnPause, so it runs only while
            // the screen is in the foreground.
            _fingerprintAuthenticator.StartAuthentication();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _fingerprintAuthenticator.StopAuthentication();
        }

        private async Task GoToMainAsync()
        {
            FindViewById<TextView>(Resource.Id.textViewUpdateDialog).Text = "";

            // The listener sets the GIF to play once instead of looping.
            Com.Bumptech.Glide.Glide.With(this)
                .AsGif()
                .Load(Resource.Drawable.thumbs_up_kitty)
                .Listener(new MyRequestListener())
                .Into(FindViewById<ImageView>(Resource.Id.ivMain));

            FindViewById<ImageView>(Resource.Id.ivMain).LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);


            // Waits 1.3 seconds so the animation can play before navigating. Finish then removes
            // this screen, so Back does not return to the prompt.
            await Task.Delay(1300);
            Intent intent = new Intent(this, typeof(MainActivity));
            StartActivity(intent);
            Finish();
        }

        public void GoToMainScreen()
        {
            
        }

        public class MyRequestListener : Java.Lang.Object, Com.Bumptech.Glide.Request.IRequestListener
        {
            public bool OnLoadFailed(Com.Bumptech.Glide.Load.Engine.GlideException p0, Java.Lang.Object p1, Com.Bumptech.Glide.Request.Target.ITarget p2, bool p3)
            {
                // Returning true tells Glide the failure is handled, so Glide does not apply its
                // own error handling to the target.
                return true;
            }

            public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, Com.Bumptech.Glide.Request.Target.ITarget p2, Com.Bumptech.Glide.Load.DataSource p3, bool p4)
            {
                if (p0 is Com.Bumptech.Glide.Load.Resource.Gif.GifDrawable)
                {
                    Com.Bumptech.Glide.Load.Resource.Gif.GifDrawable gifDrawable = (Com.Bumptech.Glide.Load.Resource.Gif.GifDrawable)p0;
                    gifDrawable.SetLoopCount(1);
                }

                // Returning false lets Glide still place the drawable into the ImageView after the
                // loop count is set.
                return false;
            }
        }

        
    }
}
