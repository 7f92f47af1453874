using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using RalsaRex;
using RalsaRex.Services;
using Xunit;

namespace SelviRel.Tests
{
    [Collection("Api")]
    public class ApiCuentasTests : ApiPrueba
    {
        readonly UsuarioService usuarios = new UsuarioService();

        [Fact]
        public async Task SignInWithEmailOrDniAndRejectsAWrongPassword()
        {
            var usuario = await Entrar("ana@example.com", "Ana12345");
            Assert.Equal("1001", usuario.cliente_id);
            Assert.False(string.IsNullOrEmpty(usuario.token));
            // The DNI 12345678Z opens the same account 1001 as the email; a wrong password yields
            // null rather than an error object.
            Assert.Equal("1001", (await usuarios.IniciarSesion("12345678Z", "Ana12345")).cliente_id);
            Assert.Null(await usuarios.IniciarSesion("ana@example.com", "otra"));
        }

        [Fact]
        public async Task GoogleSignInTradesTheCodeAndKeepsItsAccount()
        {
            var uri = Constants.google_token_uri;
            // The token endpoint is pointed at the local server and restored in finally, because
            // Constants is static and shared by every test in the collection.
            Constants.google_token_uri = Url + "oauth2/token";
            try
            {
                var token = await usuarios.GetGoogleAccessToken("codigo-de-prueba", "cliente");
                var primera = await usuarios.LoginGoogle(token);
                Assert.NotNull(primera);
                // A second login with the same token must return the same cliente_id, so it does
                // not create another account.
                Assert.Equal(primera.cliente_id, (await usuarios.LoginGoogle(token)).cliente_id);
            }
            finally
            {
                Constants.google_token_uri = uri;
            }
        }

        [Fact]
        public async Task RegistersANewAccountButNotATakenEmail()
        {
            Constants.user = await usuarios.Registro("Nuria", "nuria@example.com", "Nuria123");
            Assert.Equal("nuria@example.com", (await usuarios.GetClientData()).email);
            var repetido = await usuarios.Registro("Otra", "ANA@example.com", "x");
            Assert.Equal("-1", repetido.cliente_id);
            Assert.Equal("El email ya está registrado", repetido.excepcion);
        }

        [Fact]
        public async Task RecoveringThePasswordReplacesIt()
        {
            Assert.True(await usuarios.RecuperarPassword("luis@example.com"));
            // After recovery, the old password no longer signs in.
            Assert.Null(await usuarios.IniciarSesion("luis@example.com", "Luis12345"));
            Assert.False(await usuarios.RecuperarPassword("nadie@example.com"));
        }

        [Fact]
        public async Task ReadsAndEditsTheProfileLeavingBlankFieldsAsTheyAre()
        {
            await Entrar("ana@example.com", "Ana12345");
            Constants.cliente = await usuarios.GetClientData();
            Assert.Equal(75.5, Constants.cliente.saldoAvanzado.saldo_total);
            // Empty strings leave fields as they are: only the name changes and apellido_1 stays
            // Ruiz. Sending 01/02/2015 as the fifth field is answered with 491 instead of OK.
            Assert.Equal("OK", await usuarios.ModificarDatosPersonales("Ana María", "", "", "", "", "", "", "", "", "", "", "", ""));
            var editado = await usuarios.GetClientData();
            Assert.Equal("Ana María", editado.nombre);
            Assert.Equal("Ruiz", editado.apellido_1);
            Assert.Equal("491", await usuarios.ModificarDatosPersonales("", "", "", "", "01/02/2015", "", "", "", "", "", "", "", ""));
        }

        [Fact]
        public async Task DeletesAnAccountWithoutBalanceOnly()
        {
            await Entrar("ana@example.com", "Ana12345");
            // DeleteAccount returns one entry keyed by status. Ana, who holds a balance, gets a
            // key other than 200, while Luis's deletion returns 200 and his login then fails.
            Assert.NotEqual(200, (await usuarios.DeleteAccount()).Keys.Single());
            await Entrar("luis@example.com", "Luis12345");
            Assert.Equal("Cuenta eliminada", (await usuarios.DeleteAccount())[200]);
            Assert.Null(await usuarios.IniciarSesion("luis@example.com", "Luis12345"));
        }

        [Fact]
        public async Task MovementsTellTheBalanceHistory()
        {
            await Entrar("ana@example.com", "Ana12345");
            var movimientos = await usuarios.ObtenerMovimientos();
            // Movements come newest first: a 25.50 € prize that left the balance at 75.50 €, the
            // same 75.5 that GetClientData reports, and before it a top-up.
            Assert.EndsWith("| Premio", movimientos[0].tituloPedido);
            Assert.Equal("25.50 €", movimientos[0].importeEuro);
            Assert.Equal("75.50 €", movimientos[0].saldoEuro);
            Assert.EndsWith("| Ingreso", movimientos[1].tituloPedido);
        }

        [Fact]
        public async Task TheLatestVersionAndItsNotes()
        {
            await Entrar("ana@example.com", "Ana12345");
            var actualizaciones = new ActualizacionService();
            Assert.Equal("2.91", await actualizaciones.ObtenerVersion());
            Assert.Equal(3, (await actualizaciones.ObtenerNovedades()).Count);
            // The raw version file ends in a newline, which the value from ObtenerVersion does not
            // include.
            Assert.Equal("2.91\n", await new HttpClient().GetStringAsync(Url + "uploads/android/version.txt"));
        }
    }
}
