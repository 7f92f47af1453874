// Stands in for the Facebook SDK (Xamarin.Facebook, .AppEvents, .Login, .Login.Widget). The login button opens
// FacebookActivity for a result; that screen logs in the one test identity at once, and the callback manager hands
// the result to the app's callback, as the SDK does through the activity's OnActivityResult.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Xamarin.Facebook.Login;

namespace Xamarin.Facebook
{
    public class AccessToken : Java.Lang.Object
    {
        internal AccessToken(string token, string userId)
        {
            Token = token;
            UserId = userId;
        }

        public string Token { get; }
        public string UserId { get; }
    }

    public class FacebookException : Java.Lang.Exception
    {
        public FacebookException(string message) : base(message) { }
    }

    public interface IFacebookCallback
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public interface ICallbackManager
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() { return new CallbackManager(); }
    }

    /// <summary>Keeps the callback registered for each request code and answers the matching activity result.</summary>
    class CallbackManager : ICallbackManager
    {
        internal readonly Dictionary<int, IFacebookCallback> Callbacks = new Dictionary<int, IFacebookCallback>();

        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (!Callbacks.TryGetValue(requestCode, out IFacebookCallback callback)) return false;
            LoginManager.Instance.Finish(resultCode, data, callback);
            return true;
        }
    }

    public static class FacebookSdk
    {
        public static void SdkInitialize(Context applicationContext) { }
    }

    /// <summary>The Facebook login screen: the test identity is the only account, so it logs in at once.</summary>
    [Activity(Label = "Facebook", NoHistory = true)]
    public class FacebookActivity : Activity
    {
        /// <summary>The test identity's access token and user id (the API stand-in opens an account for a new token).</summary>
        public const string TestAccessToken = "facebook-test-token";
        public const string TestUserId = "100000000000001";

        internal const string ExtraToken = "access_token";
        internal const string ExtraUserId = "user_id";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Intent data = new Intent();
            data.PutExtra(ExtraToken, TestAccessToken);
            data.PutExtra(ExtraUserId, TestUserId);
            SetResult(Result.Ok, data);
            Finish();
        }
    }
}

namespace Xamarin.Facebook.AppEvents
{
    public static class AppEventsLogger
    {
        public static void ActivateApp(Application application) { }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        internal LoginResult(AccessToken accessToken) { AccessToken = accessToken; }

        public AccessToken AccessToken { get; }
    }

    public class LoginManager : Java.Lang.Object
    {
        /// <summary>The request code the SDK uses for its login activity.</summary>
        internal const int RequestCodeLogin = 64206;

        public static LoginManager Instance { get; } = new LoginManager();

        /// <summary>The token of the logged-in identity, or null.</summary>
        internal AccessToken Current;

        internal void Finish(int resultCode, Intent data, IFacebookCallback callback)
        {
            if (resultCode != (int)Result.Ok || data == null)
            {
                callback.OnCancel();
                return;
            }
            Current = new AccessToken(data.GetStringExtra(FacebookActivity.ExtraToken), data.GetStringExtra(FacebookActivity.ExtraUserId));
            callback.OnSuccess(new LoginResult(Current));
        }

        public void LogOut() { Current = null; }
    }
}

namespace Xamarin.Facebook.Login.Widget
{
    /// <summary>The "Continue with Facebook" button: a click opens the login screen for a result.</summary>
    public class LoginButton : Button
    {
        public LoginButton(Context context) : base(context)
        {
            Text = "Continuar con Facebook";
            Click += (sender, e) => StartLogin();
        }

        /// <summary>The test identity grants every permission asked for.</summary>
        public void SetReadPermissions(params string[] permissions) { }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            ((CallbackManager)callbackManager).Callbacks[LoginManager.RequestCodeLogin] = callback;
        }

        void StartLogin()
        {
            Activity activity = (Activity)Context;
            activity.StartActivityForResult(new Intent(activity, typeof(FacebookActivity)), LoginManager.RequestCodeLogin);
        }
    }
}
