/*
 * Holds shared static state and configuration. That covers session values set at runtime (client,
 * user, push and chat identifiers, purchased plays), fixed per-bet prices and the selected
 * environment and version. It also covers base endpoints for each environment, service credentials
 * and preference key names. Every field and property is static, so all callers share one mutable
 * copy. ApiUtils reads Entorno to choose between the endpoint constants.
 */
using CalnoNex.BDLocal;
using CalnoNex.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RalsaRex.Enums;
using RalsaRex.Models;

namespace RalsaRex 
{
    /// <summary>
    /// Implements INotifyPropertyChanged, although its fields and properties are static and the
    /// only instance member is the event.
    /// </summary>
    public class Constants: INotifyPropertyChanged
    {
        /// <summary>
        /// Session state: these start as null, false or zero and hold whatever other code last
        /// assigned.
        /// </summary>
        public static Cliente cliente { get; set; }
        public static bool Exito { get; set; }
        public static string idChat { get; set; }
        public static string cierreJuego { get; set; }
        public static string nombreChat { get; set; }
        public static string PLAYER_ID { get; set; }
        public static string UltimaVersionAndroid { get; set; }
        public static bool VueltaCompra { get; set; }
        /// <summary>
        /// Raw key bytes, null until assigned, paired with PassRSA.
        /// </summary>
        public static byte[] ClaveRSA{ get; set; }
        /// <summary>
        /// Untyped extra data: values are object, so readers must cast.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, object> additionalData { get; set; }
        public static List<ElMillon> listaLluviaMillones { get; set; }
        public static List<ElMillon> listaElMillon { get; set; }
        public static int Alto { get; set; }
        public static int Ancho { get; set; }
        public static Usuario user { get; set; }
        public static string IP_PUBLICA { get; set; }
        public static string OpcionPush { get; set; }
        public static string IdPush { get; set; }
        public static List<Resultados> resultadosElMillonList { get; set; }
        public static List<IJugada> misJugadasCompradas { get; set; }
        /// <summary>
        /// A plain field, unlike the properties around it.
        /// </summary>
        public static IJugada ultimaJugadaComprada;

        public static String PassRSA = "YOUR_RSA_PASSWORD"; /* Pass del certificado RSA */
        /// <summary>
        /// All of these prices are halves or quarters, which double stores exactly. For example, 4
        /// bets at 0.75 multiply to exactly 3.0.
        /// </summary>
        public static Double PrecioEuromillones = 2.50; /* Precio de cada apuesta */
        /// <summary>
        /// Currently equal to PrecioEuromillones; both are 2.50.
        /// </summary>
        public static Double PrecioEuromillonesNuevo = 2.50;

        public static Double PrecioBonoloto = 0.50; /* Precio de cada apuesta */

        public static Double PrecioPrimitiva = 1; /* Precio de cada apuesta */

        public static Double PrecioElGordo = 1.50; /* Precio de cada apuesta */

        public static Double PrecioQuiniela = 0.75; /* Precio de cada apuesta */

        /// <summary>
        /// Switching this to Desarrollo or Local changes both the API root and the upload host
        /// returned by ApiUtils.
        /// </summary>
        public static Plataforma  Entorno = Plataforma.Produccion;

        public static TipoVersion VersionApp = TipoVersion.Pro;

        public static string VersionInstalada = "2.91";

        /// <summary>
        /// Every base URL ends with "/", so relative paths can be appended directly.
        /// </summary>
        public static string API_URL_PROD = "https://api.ticket-office.example/v1/";

        public static string API_URL_DEV = "https://apipre.ticket-office.example/v1/";

        public static string API_URL_LOCAL = "http://192.168.1.136:81/v1/";

        public static string HOST_URL_PROD = "https://www.ticket-office.example/uploads/android/";

        public static string HOST_URL_DEV = "https://pre.ticket-office.example/uploads/android/";
        
        public static string HOST_URL_LOCAL = "http://192.168.1.136/uploads/android/";

        public static string WIDGET_API_URL = "https://api.lottery.example/v1/";

        public static string DECIMOS_URL = "https://www.lottery-shop.example/uploads/";

        public static string TERMINOS_URL = "https://www.lotteryapp.example/terminos-y-condiciones.html";

        public static string INTERCOM_API_URL = "https://api.intercom.io/";

        public static bool TienePush = false;

        /// <summary>
        /// The Token values already include the "Bearer " prefix, so they can go straight into an
        /// Authorization header.
        /// </summary>
        public static string UsernameIntercomProduccion = "YOUR_INTERCOM_PROD_APP_ID";

        public static string PasswordIntercomProduccion = "YOUR_INTERCOM_PROD_SECRET";

        public static string TokenIntercomProduccion = "Bearer YOUR_INTERCOM_PROD_TOKEN";

        public static string ApiKeyIntercomProduccion_IOS = "YOUR_INTERCOM_PROD_IOS_API_KEY";




        /// <summary>
        /// Development counterparts of the production credentials above, kept in parallel so each
        /// environment has a full set.
        /// </summary>
        public static string UsernameIntercomDesarrollo = "YOUR_INTERCOM_DEV_APP_ID";

        public static string PasswordIntercomDesarrollo = "YOUR_INTERCOM_DEV_SECRET";

        public static string TokenIntercomDesarrollo = "Bearer YOUR_INTERCOM_DEV_TOKEN";

        public static string ApiKeyIntercomDevelop_IOS = "YOUR_INTERCOM_DEV_IOS_API_KEY";

        public static string UsernameMaxmind = "YOUR_MAXMIND_ACCOUNT_ID";

        public static string PasswordMaxmind = "YOUR_MAXMIND_LICENSE_KEY";

        /// <summary>
        /// Null until assigned; readers must not assume the local database is open.
        /// </summary>
        public static DAO bdLocal = null;

        public static bool pagoRealizado = false;

        public static string intercoomLink = "https://intercom.help/ticket-office";

        public static string AppsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";

        /// <summary>
        /// Request codes are distinct (819 and 788), so results returned for each request can be
        /// told apart.
        /// </summary>
        public static int REQUEST_CODE_GOOGLE = 819;

        public static string google_client_secret = "YOUR_GOOGLE_CLIENT_SECRET";

        public static string google_token_uri = "https://oauth2.googleapis.com/token";

        public static string apple_client_secret = "pending";

        public static bool ee_mode = false;

        public static int PHONE_CALL_REQUEST_CODE = 788;

        /// <summary>
        /// Each key's value equals its own name.
        /// </summary>
        public static string CERTIFIED_DIALOG_SEEN = "CERTIFIED_DIALOG_SEEN";

        public static string MONEY_POCKET_SAVED = "MONEY_POCKET_SAVED";

        public static string LOGIN_SECURITY_SAVED = "LOGIN_SECURITY_SAVED";

        /// <summary>
        /// Nothing in this class raises the event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
