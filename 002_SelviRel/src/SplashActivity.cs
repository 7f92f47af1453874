/*
 * Decides where the app goes at launch. OnCreate records the launch in the saved rate info, starts
 * push notifications with the app ID for the full or Lite build, and opens the local database. It
 * then waits for a background download of the latest version number. With a saved login, it either
 * sends the user to the update screen or fetches client data and opens the fingerprint check, the
 * main screen or the login screen; without a saved login it goes to the login screen. The push
 * callbacks and GetVersion write their results into shared Constants fields that OnCreate and
 * other screens read.
 */
using System;
using System.IO;

using Android.Content;
using Android.Support.V7.App;
using Android.OS;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Analytics;
using RalsaRex;
using RalsaRex.Services;
using CalnoNex.BDLocal;
using RalsaRex.Utils;
using System.Net;
using System.Collections.Generic;
using Android.Util;
using CalnoNex.Models;
using Android.Runtime;
using Android.App;
using RalsaRex.Models;
using Android.Views;
using RalsaRex.Enums;
using SelviRel.utils;

using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Xamarin.Facebook;

namespace SelviRel
{
    /// <summary>
    /// NoHistory drops this activity from the back stack once another screen starts, so the update
    /// branch, which does not call Finish, still leaves no splash screen to return to.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : AppCompatActivity
    {
        private static readonly string TAG = "X:" + typeof(SplashActivity).Name;
        private static IUsuarioService _service;
        private List<Boletos> boletosList;
        private List<JugadaPenya> _participaciones;
        private List<IJugada> listaJugadas;

        protected override async void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);


            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(SelviRel.Resource.Layout.activity_splash);                
                

            // A missing rate record is created as the first one; an existing one counts this
            // launch through AddConnection. Either way it is saved back, so RateApp later reads
            // the updated record.
            UserInfo userInfo = UserCredentials.GetRateInfo(this);
            if (userInfo == null)
            {
                userInfo = new UserInfo(1, DateTime.Now,true);
                UserCredentials.SaveRateInfo(userInfo, this);
            }else
            {
                userInfo.AddConnection();
                UserCredentials.SaveRateInfo(userInfo, this);

            }



            // Only the app ID passed to StartInit differs between builds; both register the same
            // notification-opened and in-app click handlers.
            if(Constants.VersionApp != TipoVersion.Lite)
            {
                OneSignal.Current.StartInit("ONESIGNAL_APP_ID")
                .HandleNotificationOpened(HandleNotificationOpened).InFocusDisplaying(OSInFocusDisplayOption.Notification)
                .HandleInAppMessageClicked(InAppMessageClicked).EndInit();
            }
            else
            {
                OneSignal.Current.StartInit("ONESIGNAL_LITE_APP_ID")
                .HandleNotificationOpened(HandleNotificationOpened).InFocusDisplaying(OSInFocusDisplayOption.Notification)
                .HandleInAppMessageClicked(InAppMessageClicked).EndInit();


            }

            // IdsAvailable runs when OneSignal has the device IDs and stores the player ID in
            // Constants.
            OneSignal.Current.IdsAvailable(IdsAvailable);



            //permite guardar/cargar la Base de Datos local de Miloto
            string bdPath = GetBDPath();
            // A null path or a DAO constructor that throws leaves Constants.bdLocal unset; the
            // error is only logged and startup continues.
            if (bdPath != null)
            {
                try
                {
                    Constants.bdLocal = new CalnoNex.BDLocal.DAO(bdPath);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            //necesario para consultar la versión
            await System.Threading.Tasks.Task.Run(() => GetVersion());

            //Si hay credenciales guardadas, permitimos al cliente acceder directamente en Handle
            bool credentials = UserCredentials.HasCredentialsSaved(this);
            if (credentials)
            {
                _service = new UsuarioService();

                Usuario user = UserCredentials.GetUserLogin(this);
                if (user != null)
                {
                    double version_instalada;
                    // The dotted version text has its dots turned into commas and is parsed with
                    // the current culture; a failed parse leaves the value at 0.
                    double.TryParse(Constants.VersionInstalada.Replace('.', ','), out version_instalada);
                    double ultima_version;
                    // When the download failed, the installed version is used as the latest, so
                    // the two compare equal.
                    var ultima_version_texto = (Constants.UltimaVersionAndroid == null)? Constants.VersionInstalada.Replace('.', ',') : Constants.UltimaVersionAndroid.Replace('.', ',');
                    double.TryParse(ultima_version_texto, out ultima_version);
                    // The update screen opens only when the latest version is known, is higher
                    // than the installed one and the build is not Lite. For example, installed 2.4
                    // against latest 2.5 opens UpdateActivity, while equal numbers go on to the
                    // client check.
                    if (Constants.UltimaVersionAndroid != null && version_instalada < ultima_version && Constants.VersionApp != TipoVersion.Lite)
                    {
                        Constants.user = user;
                        var intent = new Intent();
                        intent = new Intent(Application.Context, typeof(Activities.UpdateActivity));
                        StartActivity(intent);
                    }
                    else
                    {
                        Constants.user = user;
                        // A null client from the service counts as not logged in and routes to the
                        // login screen.
                        Constants.cliente = await _service.GetClientData();
                        var intent = new Intent();
                        if (Constants.cliente != null)
                        {
                            // When login security is on, FingerprintAuth opens with the extra
                            // activity set to splash, and the return skips the main screen.
                            var security = UserCredentials.GetLoginSecurity(this);
                            if (security){

                                intent = new Intent(this, typeof(SelviRel.Activities.Security.FingerprintAuth));
                                intent.PutExtra("activity", "splash");
                                StartActivity(intent);
                                Finish();
                                return;
                            }
                            //Activity Principal
                            intent = new Intent(this, typeof(MainActivity));
                            StartActivity(intent);
                            Finish();
                        }
                        else
                        {
                            //Activity Login/Register
                            intent = new Intent(this, typeof(Activities.Home));
                            StartActivity(intent);
                            Finish();
                        }
                    }
               
                }
                else
                {
                    //Activity Login/Register
                    var intent = new Intent();
                    intent = new Intent(Application.Context, typeof(Activities.Home));
                    StartActivity(intent);
                    Finish();
                }
            }
            else
            {
                //Activity Login/Register
                Intent intent = new Intent(Application.Context, typeof(Activities.Home));
                StartActivity(intent);
                Finish();
            }
        }

       /// <summary>
       /// Builds the database file path inside the app's personal folder; any exception yields
       /// null, which OnCreate uses to skip creating the DAO.
       /// </summary>
       private string GetBDPath()
       {
           string miloto = "Miloto.db3";
           try
           {
               return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), miloto);
           }
           catch (Exception)
           {
               return null;
           }
       }


         public void GetVersion()
        {
            
            try
            {

                // Synchronous download, run on a background thread by OnCreate; newlines are
                // stripped so "2.5\n" compares as "2.5".
                var version = new WebClient().DownloadString(GetVersionTxtURL()).Replace("\n", string.Empty);
                RalsaRex.Constants.UltimaVersionAndroid = version;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception: " + ex);
                // Null marks the latest version as unknown, which makes OnCreate skip the update
                // check.
                RalsaRex.Constants.UltimaVersionAndroid = null;
            }
            
        }

        /// <summary>
        /// Only the OneSignal user ID is kept, as Constants.PLAYER_ID; the push token is just
        /// logged.
        /// </summary>
        void IdsAvailable(string userID, string pushToken)
        {
            System.Console.WriteLine("UserID:" + userID);
            System.Console.WriteLine("pushToken:" + pushToken);
            Constants.PLAYER_ID = userID;
        }


        /// <summary>
        /// Divides by the display density and truncates; for example, 45 pixels at density 2.0
        /// gives 22.
        /// </summary>
        int ConvertPixelsToDp(float pixelValue)
        {
            return (int)((pixelValue) / Resources.DisplayMetrics.Density);
        }
        /// <summary>
        /// Only the notification's additional data is kept, in Constants.additionalData; a
        /// notification without it leaves any earlier value in place.
        /// </summary>
        private void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            OSNotificationPayload payload = result.notification.payload;
            Dictionary<string, object> additionalData = payload.additionalData;
            string messageBody = payload.body;
            string actionID = result.action.actionID;

            // Constante Additional Data para abrir http etc.
            if (additionalData != null)
            {
                RalsaRex.Constants.additionalData = additionalData;
            }
            

        }


        /// <summary>
        /// Only a click named ambassador, and only outside the Lite build, opens the ambassador
        /// code screen sliding in from the bottom; other clicks and null actions do nothing.
        /// </summary>
        private void InAppMessageClicked(OSInAppMessageAction action)
        {
            if (action != null)
            {
                var click_name = action.clickName;
                if (click_name == "ambassador")
                {
                    if (Constants.VersionApp != RalsaRex.Enums.TipoVersion.Lite)
                    {
                        Intent codigoEmbajadorActivity = new Intent(Application.Context, typeof(SelviRel.Activities.CodigoEmbajadorCopia));
                        StartActivity(codigoEmbajadorActivity);
                        OverridePendingTransition(Resource.Animation.bottom_in, Resource.Animation.top_out);
                    }
                }
                
            }

        }





        /// <summary>
        /// GetVersion downloads this file, so the host from ApiUtils must end with a slash for the
        /// file name to join onto it correctly.
        /// </summary>
        string GetVersionTxtURL()
        {
            return ApiUtils.GetHostURL() + "version.txt";
        }

    }


}
