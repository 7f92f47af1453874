/*
 * Stores the logged-in user and app flags in the default shared preferences. The user and the
 * rating info are kept as JSON under their own keys and read back as null on any failure; "logged
 * in" means a stored user that deserializes. The certified-dialog, money-pocket and login-security
 * values are plain preference entries with defaults. Logging out through remove signs out of
 * Facebook and deletes the login keys and those three flags, but keeps the rating info.
 */
using Xamarin.Facebook.Login;
using Android.Content;
using Android.Preferences;
using SelviRel.Activities;
using RalsaRex.Models;
using RalsaRex.Utils;
using System;
using Android;

namespace SelviRel.utils
{
    public class UserCredentials
    {
       

        //Android Preferences
        public static bool SaveUserLogin(Usuario user, Context context)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            // Serialization happens before the preferences check; GetUserLogin reads the JSON back
            // under the same key.
            string user_JSON = RalsaRex.Utils.JSON.SerializeJSON(user);


            if (preferences != null)
            {
                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutString("CREDENTIALS_USER", user_JSON);
                return editor.Commit();
            }
            return false;
        }



         //Android Preferences
        public static bool SaveRateInfo(UserInfo userInfo, Context context)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            // Stored under RATE_INFO, which remove leaves in place, so the rating history survives
            // logout.
            string rateInfo_JSON = RalsaRex.Utils.JSON.SerializeJSON(userInfo);


            if (preferences != null)
            {
                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutString("RATE_INFO", rateInfo_JSON);
                return editor.Commit();
            }
            return false;
        }

        //Android Preferences
        public static UserInfo GetRateInfo(Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

           

            string retrievedInfo_JSON = null;
            UserInfo userInfo = null;
            try
            {
                // A missing key passes null to the deserializer; any exception is logged and
                // leaves userInfo null, which SplashActivity answers by creating a new record.
                retrievedInfo_JSON = preferences.GetString("RATE_INFO", null);
                userInfo = RalsaRex.Utils.JSON.DeserializeUserInfoJSON(retrievedInfo_JSON);

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return userInfo;

        }

        //Android Preferences
        public static Usuario GetUserLogin(Context context)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            Usuario user = null;
            string user_JSON = null;

            try
            {
                // Any exception while reading or deserializing is logged and the method returns
                // null, so an unreadable entry counts as logged out.
                user_JSON = preferences.GetString("CREDENTIALS_USER", null);
                user = RalsaRex.Utils.JSON.DeserializeUsuarioLoginJSON(user_JSON);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return user;
        }


        /// <summary>
        /// SplashActivity uses this to choose between automatic login and the login screen; it
        /// deserializes the whole user just to test for null.
        /// </summary>
        public static bool HasCredentialsSaved(Context context)
        {
            return (GetUserLogin(context) != null);
        }



        public static void remove(Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);
            ISharedPreferencesEditor editor = preferences.Edit();
            // The Facebook logout runs in its own try, so a failure there is only logged and the
            // preference keys are still removed.
            try
            {
                var fbLogin = LoginManager.Instance;
                fbLogin.LogOut();
            }
            catch
            {
                System.Console.WriteLine("Facebook Exception Log");
            }




            // All removals go into one editor and take effect together at the single commit below.
            editor.Remove("CREDENTIALS_EMAIL");
            editor.Remove("CREDENTIALS_PASSWORD");
            editor.Remove("CREDENTIALS_ID");
            editor.Remove("CREDENTIALS_TOKEN");
            editor.Remove("CREDENTIALS_USER");
            // Clearing these flags gives the next user the defaults: dialog not seen, a zero money
            // pocket and no login security.
            editor.Remove(RalsaRex.Constants.CERTIFIED_DIALOG_SEEN);
            editor.Remove(RalsaRex.Constants.MONEY_POCKET_SAVED);
            editor.Remove(RalsaRex.Constants.LOGIN_SECURITY_SAVED);
            editor.Commit();
        }

        public static bool SaveCertifiedDialogSeen(bool seen, Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            if (preferences != null)
            {
                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutBoolean(RalsaRex.Constants.CERTIFIED_DIALOG_SEEN, seen);

                return editor.Commit();
            }
            return false;
        }

        public static bool GetCertifiedDialogSeen(Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);
            // With nothing stored, the dialog counts as not seen.
            const bool definedValue = false;
            return preferences.GetBoolean(RalsaRex.Constants.CERTIFIED_DIALOG_SEEN, definedValue);
        }

        public static bool SaveMoneyPocket(String amount ,Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            if (preferences != null)
            {
                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutString(RalsaRex.Constants.MONEY_POCKET_SAVED, amount);

                return editor.Commit();
            }
            return false;

        }

        public static String GetMoneyPocket(Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);
            // This text is returned as the amount when nothing has been saved.
            const String definedValue = "0,00 €";
            return preferences.GetString(RalsaRex.Constants.MONEY_POCKET_SAVED, definedValue);
        }
        public static bool SaveLoginSecurity(bool hasSecurity, Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            if (preferences != null)
            {
                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutBoolean(RalsaRex.Constants.LOGIN_SECURITY_SAVED, hasSecurity);

                return editor.Commit();
            }
            return false;

        }

        /// <summary>
        /// The default of false makes SplashActivity skip fingerprint authentication.
        /// </summary>
        public static bool GetLoginSecurity(Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);
            const bool definedValue = false;
            return preferences.GetBoolean(RalsaRex.Constants.LOGIN_SECURITY_SAVED, definedValue);
        }

    }
}
