/*
 * Tests of the session screens, each started with Arrancar. Calling Arrancar a second time
 * restarts the app on the same data folder, which is how tests check that a session, a fingerprint
 * lock or an update prompt survives a restart. Field checks send one command after another and
 * each assertion reads only the screen after the last tap, so the order of the commands matters.
 * One test replaces the server with a local HttpListener that answers 504.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RalsaRex;
using Xunit;

namespace SelviRel.Tests
{
    // Signing in and out: login, Facebook and Google, registration, password recovery, the tour, the fingerprint
    // lock and its settings, the update screen.
    public class AppSesionTests : AppPrueba
    {
        [Fact]
        public void LoginWithEmailOpensTheMainScreenAsANewTask()
        {
            Arrancar();
            // A DNI works in place of an email; back from the main screen then leaves no activity,
            // as the main screen has cleared Login and Home.
            Assert.StartsWith("MainActivity", Entrar("12345678Z", "Ana12345"));
            Assert.Contains("no activity", Enviar("back", "screen"));
        }

        [Fact]
        public void LoginChecksItsFieldsAndTellsAWrongPair()
        {
            Arrancar();
            Enviar("tap Iniciar sesión");
            // The checks run in a fixed order: both fields empty, email empty, password short,
            // password empty, then a wrong pair.
            Assert.Contains("Los campos Email o Dni y Contraseña son obligatorios", Enviar("tap Entrar", "screen"));
            Assert.Contains("El campo Email o Dni es obligatorio", Enviar("type #editText_password_login abc", "tap Entrar", "screen"));
            // abc has 3 characters, below the minimum of 6.
            Assert.Contains("como mínimo 6 caracteres", Enviar("type #editText_email_login ana@example.com", "tap Entrar", "screen"));
            Assert.Contains("El campo Contraseña es obligatorio", Enviar("type #editText_password_login ", "tap Entrar", "screen"));
            // Ana12346 differs by one digit from the account's Ana12345, so the pair is refused
            // and Login stays.
            var pantalla = Enviar("type #editText_password_login Ana12346", "tap Entrar", "screen");
            Assert.StartsWith("Login", pantalla);
            Assert.Contains("Comprueba que los datos introducidos son correctos", pantalla);
        }

        [Fact]
        public void AGatewayTimeoutShowsTheOverloadedServerDialog()
        {
            // In the server's place, a gateway that answers every request with 504.
            global::Api.ApiServer.Stop(Url);
            // Listening on the same address means the app reaches this gateway without any change
            // of settings.
            using var pasarela = new HttpListener();
            pasarela.Prefixes.Add(Url);
            pasarela.Start();
            // The loop ends when GetContext throws once the listener is disposed at the end of the
            // test; the catch lets the task finish quietly.
            Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        var ctx = pasarela.GetContext();
                        ctx.Response.StatusCode = 504;
                        ctx.Response.Close();
                    }
                }
                catch (System.Exception) { }
            });
            // The app starts only after the gateway listens, so its first requests already get
            // 504.
            Arrancar();
            Assert.Contains("servidor va un poco saturado", Entrar());
        }

        [Fact]
        public void FacebookFromLoginOpensTheMainScreenAndStaysSignedIn()
        {
            Arrancar();
            Assert.StartsWith("MainActivity", Enviar("tap Iniciar sesión", "tap #login_button", "screen"));
            // Restarting lands on the main screen directly, so the Facebook session was kept.
            Arrancar();
            Assert.StartsWith("MainActivity", Pantalla());
        }

        [Fact]
        public void GoogleFromLoginOpensTheMainScreen()
        {
            Arrancar();
            Assert.StartsWith("MainActivity", Enviar("tap Iniciar sesión", "tap #btn_google", "screen"));
        }

        [Fact]
        public void GoogleAndFacebookFromRegistrationOpenTheMainScreen()
        {
            Arrancar();
            Assert.StartsWith("MainActivity", Enviar("tap Registrarse", "tap #btn_google", "screen"));
            // Going back from a main screen opened through registration returns to Home, unlike
            // the login test.
            Assert.StartsWith("Home", Enviar("back", "screen"));
            Assert.StartsWith("MainActivity", Enviar("tap Registrarse", "tap #login_button", "screen"));
        }

        [Fact]
        public void RegistrationOpensTheMainScreenWithAWelcome()
        {
            Arrancar();
            var pantalla = Enviar("tap Registrarse", "type #nombre Nuria", "type #email nuria@example.com",
                "type #password Nuria123", "tap Registrarse", "screen");
            Assert.StartsWith("MainActivity", pantalla);
            Assert.Contains("Bienvenido, Nuria", pantalla);
        }

        [Fact]
        public void RegistrationShowsEachRefusalAndItsTermsPage()
        {
            Arrancar();
            Enviar("tap Registrarse");
            Assert.Contains("Todos los campos son obligatorios", Enviar("tap Registrarse", "screen"));
            Enviar("type #nombre Nuria", "type #email nuria@example.com", "type #password abc");
            Assert.Contains("como mínimo 6 caracteres", Enviar("tap Registrarse", "screen"));
            Enviar("type #password Nuria123");
            // The new email replaces the old one in its field; this one belongs to an existing
            // account.
            Assert.Contains("El email ya está registrado", Enviar("type #email luis@example.com", "tap Registrarse", "screen"));
            // An address without a dotted domain fails the format check.
            Assert.Contains("El formato del email es incorrecto", Enviar("type #email nuria@example", "tap Registrarse", "screen"));
            var terminos = Enviar("tap Términos y condiciones", "screen");
            Assert.StartsWith("WebViewGenerica", terminos);
            Assert.Contains("terminos-y-condiciones.html", terminos);
        }

        [Fact]
        public void PasswordRecoverySendsTheEmailAndCloses()
        {
            Arrancar();
            var pantalla = Enviar("tap Iniciar sesión", "tap Recuperar contraseña", "type #email ana@example.com", "tap Enviar", "screen");
            Assert.StartsWith("Login", pantalla);
            Assert.Contains("Te hemos enviado el email", pantalla);
        }

        [Fact]
        public void PasswordRecoveryAsksForAKnownEmail()
        {
            Arrancar();
            Enviar("tap Iniciar sesión", "tap Recuperar contraseña");
            Assert.Contains("Debes introducir el email", Enviar("tap Enviar", "screen"));
            var pantalla = Enviar("type #email nadie@example.com", "tap Enviar", "screen");
            // An unknown email keeps the recovery screen open with the error.
            Assert.StartsWith("RecuperarPassword", pantalla);
            Assert.Contains("Comprueba que los datos introducidos son correctos", pantalla);
        }

        [Fact]
        public void TheTourShowsItsPagesAndItsLastPageLeadsToLoginAndRegistration()
        {
            Arrancar();
            var primera = Enviar("tap Ver tour", "screen");
            Assert.Contains("Juega en una Administración Oficial", primera);
            // The first tour page has no login button; only the last one does.
            Assert.DoesNotContain("#button_login", primera);
            // Page 5 is the last page, which carries the login and registration buttons.
            var ultima = Enviar("page #viewPager 5", "screen");
            Assert.Contains("La seguridad es lo primero", ultima);
            Assert.Contains("<tour_pos_6>", ultima);
            Assert.StartsWith("Login", Enviar("tap #button_login", "screen"));
            Assert.StartsWith("Registro", Enviar("back", "tap #button_registro", "screen"));
            Assert.StartsWith("Home", Enviar("back", "tap #cerrar", "screen"));
            // Cerrar tour also closes the tour from its first page.
            Assert.StartsWith("Home", Enviar("tap Ver tour", "tap Cerrar tour", "screen"));
        }

        [Fact]
        public void TheFingerprintUnlocksAfterFailuresThatCount()
        {
            Arrancar();
            Entrar();
            Enviar("menu menu_seguridad", "check #checkbox_security");
            // With the lock checked, a restart opens the fingerprint screen instead of the main
            // one.
            Arrancar();
            Assert.StartsWith("FingerprintAuth", Pantalla());
            // One failure leaves 4 tries, so five failures in a row use them all, as the next test
            // does.
            Assert.Contains("Te quedan 4 intentos", Enviar("finger fail", "screen"));
            // SpinUntil polls the screen for up to 5000 ms, well over the animation's length.
            Enviar("finger ok");
            // The screen plays its animation for 1.3 s before it opens the main screen.
            Assert.True(SpinWait.SpinUntil(() => Pantalla().StartsWith("MainActivity"), 5000));
        }

        [Fact]
        public void FiveFailedFingerprintsLockTheSensor()
        {
            Arrancar();
            Entrar();
            Enviar("menu menu_seguridad", "check #checkbox_security");
            Arrancar();
            Enviar("finger fail", "finger fail", "finger fail", "finger fail", "finger fail");
            Assert.Contains("Demasiados intentos fallidos", Pantalla());
        }

        [Fact]
        public void TheSecuritySettingsTurnTheLockOffAndSignOut()
        {
            Arrancar();
            Entrar();
            // Leaving and reopening the settings shows that the checkbox kept its checked state.
            Enviar("menu menu_seguridad", "check #checkbox_security", "back", "menu menu_seguridad");
            Assert.Contains("[x] \"Entrar con huella\"", Pantalla());
            // Unchecking turns the lock off, so the next restart goes straight to the main screen.
            Enviar("check #checkbox_security");
            Arrancar();
            Assert.StartsWith("MainActivity", Pantalla());
            // Signing out returns to Home, back then leaves no activity, and a restart shows Home
            // again because the session has ended.
            Assert.StartsWith("Home", Enviar("menu menu_seguridad", "tap Cerrar sesión", "screen"));
            Assert.Contains("no activity", Enviar("back", "screen"));
            Arrancar();
            Assert.StartsWith("Home", Pantalla());
        }

        [Fact]
        public void TheUpdateScreenShowsTheNewVersionDownloadsItAndContinues()
        {
            Arrancar();
            Entrar();
            // An installed version older than the server's makes the restart open the update
            // screen; Dispose puts the saved version back.
            Constants.VersionInstalada = "1.0";
            Arrancar();
            var pantalla = Pantalla();
            Assert.StartsWith("UpdateActivity", pantalla);
            Assert.Contains("Versión 2.91", pantalla);
            Assert.Contains("Lotería de empresa", pantalla);
            var descarga = Enviar("tap Descargar");
            Assert.Contains("leaving the app: android.intent.action.VIEW content://", descarga);
            // Splitting on "leaving the app" and dropping the first part leaves one part for each
            // external intent, so exactly one must have been sent.
            Assert.Single(descarga.Split("leaving the app")[1..]);
            // Actualizar prints the download path of the new package.
            Assert.Contains("/uploads/android/loteriacalnonex.apk", Enviar("tap Actualizar"));
            Assert.StartsWith("MainActivity", Enviar("tap Continuar", "screen"));
        }
    }
}
