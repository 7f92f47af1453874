/*
 * Checks where a start lands: Home without a stored sign-in, the main screen with one, and Home
 * again when the client cannot be read from the server.
 */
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
            Arrancar();
            Assert.StartsWith("MainActivity", Pantalla());
        }

        [Fact]
        public void AClientThatCantBeReadGoesBackToHome()
        {
            Arrancar();
            Entrar();
            // Stopping the API server at Url makes loading the stored client fail on the next
            // start.
            global::Api.ApiServer.Stop(Url);
            Arrancar();
            Assert.StartsWith("Home", Pantalla());
        }
    }
}
