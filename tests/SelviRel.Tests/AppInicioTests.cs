using RalsaRex;
using Device;
using Xunit;

namespace SelviRel.Tests
{
    public class AppInicioTests : AppPrueba
    {
        [Fact]
        public void WithoutCredentialsTheStartShowsHomeWhoseButtonsOpenTourLoginAndRegistration()
        {
            Arrancar();
            Assert.StartsWith("Home", Pantalla());
            Assert.StartsWith("TourCoordinator", Enviar("tap Ver tour", "screen"));
            Assert.StartsWith("Login", Enviar("back", "tap Iniciar sesión", "screen"));
            Assert.StartsWith("Registro", Enviar("back", "tap Registrarse", "screen"));
        }

        [Fact]
        public void SavedCredentialsGoPastHomeToTheMainScreen()
        {
            Arrancar();
            Assert.StartsWith("MainActivity", Entrar());
            Phone.Stop();
            Arrancar();
            Assert.StartsWith("MainActivity", Pantalla());
        }

        [Fact]
        public void ANewerRemoteVersionOpensTheUpdateScreen()
        {
            Arrancar();
            Entrar();
            Constants.VersionInstalada = "1.0";
            Arrancar();
            Assert.StartsWith("UpdateActivity", Pantalla());
        }

        [Fact]
        public void LoginSecurityOnShowsTheFingerprintScreenFirst()
        {
            Arrancar();
            Entrar();
            Enviar("menu menu_seguridad", "check #checkbox_security");
            Arrancar();
            Assert.StartsWith("FingerprintAuth", Pantalla());
        }

        [Fact]
        public void AClientThatCantBeReadGoesBackToHome()
        {
            Arrancar();
            Entrar();
            global::Api.ApiServer.Stop(Url);
            Arrancar();
            Assert.StartsWith("Home", Pantalla());
        }
    }
}
