// Stands in for the phone that runs the app: points the app at the API stand-in (never at the address the code
// names), runs it in Spanish with its private data in a folder of its own, and passes on the device's commands
// to the Android stand-in (Android.Host.AndroidHost). Tests use it in-process; Program.cs reads a terminal.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Android.Host;
using RalsaRex;
using RalsaRex.Enums;

namespace Device
{
    public static class Phone
    {
        /// <summary>The API stand-in's base URL the app talks to ("http://127.0.0.1:PORT/").</summary>
        public static string ApiUrl { get; private set; }

        /// <summary>The folder that holds the app's private data (preferences, the local database).</summary>
        public static string DataDir { get; private set; }

        /// <summary>
        /// Starts the app as Android does, against the API stand-in at apiUrl (started here on a free loopback port
        /// when null), with its private data under dataDir; returns what the start printed.
        /// </summary>
        public static string Start(string apiUrl = null, string dataDir = null)
        {
            ApiUrl = apiUrl ?? Api.ApiServer.Start();
            if (!ApiUrl.EndsWith("/")) ApiUrl += "/";
            DataDir = Path.GetFullPath(dataDir ?? Path.Combine(Path.GetTempPath(), "selvirel-phone-" + Guid.NewGuid().ToString("N")));
            Directory.CreateDirectory(DataDir);
            // The app keeps its database in the personal folder: .NET gives HOME/Documents when it exists.
            Environment.SetEnvironmentVariable("HOME", DataDir);
            Directory.CreateDirectory(Path.Combine(DataDir, "Documents"));
            var spanish = CultureInfo.GetCultureInfo("es-ES");
            CultureInfo.DefaultThreadCurrentCulture = spanish;
            CultureInfo.DefaultThreadCurrentUICulture = spanish;
            Thread.CurrentThread.CurrentCulture = spanish;
            Thread.CurrentThread.CurrentUICulture = spanish;
            Constants.Entorno = Plataforma.Local;
            Constants.API_URL_LOCAL = ApiUrl + "v1/";
            Constants.HOST_URL_LOCAL = ApiUrl + "uploads/android/";
            Constants.WIDGET_API_URL = Constants.API_URL_LOCAL;
            Constants.DECIMOS_URL = ApiUrl + "uploads/";
            Constants.google_token_uri = ApiUrl + "oauth2/token";
            Constants.TERMINOS_URL = ApiUrl + "terminos-y-condiciones.html";
            Constants.INTERCOM_API_URL = ApiUrl + "intercom/";
            // The SDK stand-ins' device commands (push, inapp, finger, sms) and the contacts the phone holds.
            Sdks.SdkCommands.Register();
            Escaner.Register();
            Xamarin.Contacts.AddressBook.ContactsFile = Path.Combine(DataDir, "contacts.json");
            return AndroidHost.Start(typeof(SelviRel.SplashActivity).Assembly, DataDir);
        }

        /// <summary>Performs one device command (see the README) and returns what it printed.</summary>
        public static string Send(string command)
        {
            return AndroidHost.Send(command);
        }

        /// <summary>Ends the app (its data folder stays, as on a phone).</summary>
        public static void Stop()
        {
            AndroidHost.Stop();
        }
    }
}
