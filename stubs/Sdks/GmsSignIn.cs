// Stands in for Google Play services' Google Sign-In (Android.Gms.Auth.Api.SignIn). The sign-in intent opens
// SignInHubActivity, which signs in the one test account at once and returns RESULT_OK; the app then reads it with
// GetLastSignedInAccount and trades its server auth code at Constants.google_token_uri.
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Auth.Api.SignIn
{
    public static class GoogleSignIn
    {
        /// <summary>The account signed in last in this app process, or null before any sign-in.</summary>
        static GoogleSignInAccount lastSignedIn;

        public static GoogleSignInAccount GetLastSignedInAccount(Context context)
        {
            return lastSignedIn;
        }

        public static GoogleSignInClient GetClient(Activity activity, GoogleSignInOptions options)
        {
            return new GoogleSignInClient(activity, options);
        }

        internal static void SignIn(string serverClientId)
        {
            lastSignedIn = new GoogleSignInAccount(serverClientId != null ? GoogleSignInAccount.TestServerAuthCode : null);
        }
    }

    public class GoogleSignInAccount : Java.Lang.Object
    {
        /// <summary>The server auth code of the test account (issued only when the options asked for one).</summary>
        public const string TestServerAuthCode = "google-test-auth-code";

        internal GoogleSignInAccount(string serverAuthCode) { ServerAuthCode = serverAuthCode; }

        public string ServerAuthCode { get; }
    }

    public class GoogleSignInClient : Java.Lang.Object
    {
        readonly Context context;
        readonly GoogleSignInOptions options;

        internal GoogleSignInClient(Context context, GoogleSignInOptions options)
        {
            this.context = context;
            this.options = options;
        }

        /// <summary>An intent for the sign-in screen, carrying the server client id the options asked a code for.</summary>
        public Intent SignInIntent
        {
            get
            {
                Intent intent = new Intent(context, typeof(SignInHubActivity));
                intent.PutExtra(SignInHubActivity.ExtraServerClientId, options.ServerClientId);
                return intent;
            }
        }
    }

    public class GoogleSignInOptions : Java.Lang.Object
    {
        internal string ServerClientId;

        public static GoogleSignInOptions DefaultSignIn { get { return new GoogleSignInOptions(); } }

        public class Builder : Java.Lang.Object
        {
            readonly GoogleSignInOptions options = new GoogleSignInOptions();

            public Builder(GoogleSignInOptions googleSignInOptions)
            {
                options.ServerClientId = googleSignInOptions.ServerClientId;
            }

            public Builder RequestIdToken(string serverClientId) { return this; }
            public Builder RequestServerAuthCode(string serverClientId) { options.ServerClientId = serverClientId; return this; }
            public Builder RequestProfile() { return this; }
            public Builder RequestEmail() { return this; }
            public GoogleSignInOptions Build() { return options; }
        }
    }

    /// <summary>The sign-in screen: the test account is the only account on the device, so it is chosen at once.</summary>
    [Activity(Label = "Google Sign-In", NoHistory = true)]
    public class SignInHubActivity : Activity
    {
        internal const string ExtraServerClientId = "serverClientId";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            GoogleSignIn.SignIn(Intent.GetStringExtra(ExtraServerClientId));
            SetResult(Result.Ok, new Intent());
            Finish();
        }
    }
}
