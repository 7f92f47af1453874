using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Api;
using RalsaRex;
using RalsaRex.Enums;
using RalsaRex.Services;
using RalsaRex.Utils;
using Xunit;

namespace SelviRel.Tests
{
    [Collection("Api")]
    public class ApiPagosTests : ApiPrueba
    {
        readonly UsuarioService usuarios = new UsuarioService();

        /// <summary>
        /// Builds the purchase URL for the first Bonoloto draw, with the draw date quoted as a JSON
        /// string and one fixed six-number combination.
        /// </summary>
        async Task<string> UrlBonoloto()
        {
            var sorteo = (await new JuegosService().ObtenerJuegos(1)).First();
            return JuegoUtils.CrearUrlCompra(TipoJuego.Bonoloto, "\"" + sorteo.fecha + "\"", "0,5", "{\"numeros\":[3,7,12,25,33,41]}", 0);
        }

        [Fact]
        public async Task BuyingABetTakesTheBalanceOrAnswersKo()
        {
            await Entrar("ana@example.com", "Ana12345");
            Assert.Equal("calnonex://pedido-ok", await Pagar(await UrlBonoloto()));
            // Ana's seven tickets become eight and her total drops from 75.5 to 75. Luis's payment
            // is refused and he keeps his single ticket.
            Assert.Equal(8, (await usuarios.ObtenerBoletos()).Count);
            Assert.Equal(75, (await usuarios.GetClientData()).saldoAvanzado.saldo_total);
            await Entrar("luis@example.com", "Luis12345");
            Assert.Equal("calnonex://pedido-ko", await Pagar(await UrlBonoloto()));
            Assert.Single(await usuarios.ObtenerBoletos());
        }

        [Fact]
        public async Task ATopUpIsUnpaidUntilTheTestApprovesCardPayments()
        {
            await Entrar("ana@example.com", "Ana12345");
            var ingreso = Url + "v1/personas/1001/ingreso?cantidad=20&seguro=0";
            // Until AprobarPagosConTarjeta is called for this server, the card top-up answers ko
            // and the total stays at 75.5. After that call the same URL answers ok and adds an
            // Ingreso movement.
            Assert.Equal("calnonex://ingreso-no-seguro-ko", await Pagar(ingreso));
            Assert.Equal(75.5, (await usuarios.GetClientData()).saldoAvanzado.saldo_total);
            ApiServer.AprobarPagosConTarjeta(Url);
            Assert.Equal("calnonex://ingreso-no-seguro-ok", await Pagar(ingreso));
            Assert.Equal(70, (await usuarios.GetClientData()).saldoAvanzado.saldo_tarjeta);
            Assert.EndsWith("| Ingreso", (await usuarios.ObtenerMovimientos())[0].tituloPedido);
        }

        [Fact]
        public async Task CollectsPrizeBalanceFromFiveEuros()
        {
            await Entrar("ana@example.com", "Ana12345");
            // Collecting 10 leaves 15.5 in prizes, so 25.5 was there before; collecting 3 is
            // refused.
            Assert.True(await usuarios.CobrarPremio(10, "ES9121000418450200051332"));
            Assert.Equal(15.5, (await usuarios.GetClientData()).saldoAvanzado.saldo_premios);
            Assert.False(await usuarios.CobrarPremio(3, "ES9121000418450200051332"));
            Assert.EndsWith("| Cobro", (await usuarios.ObtenerMovimientos())[0].tituloPedido);
        }

        [Fact]
        public async Task APromoCodeCreditsOnceAndAnExpiredOneSaysWhy()
        {
            await Entrar("ana@example.com", "Ana12345");
            Assert.Equal("OK", await usuarios.Promociones("BIENVENIDA5"));
            // The promo's 5 lands in saldo_no_disponible; an expired code returns its reason in
            // place of OK.
            Assert.Equal(5, (await usuarios.GetClientData()).saldoAvanzado.saldo_no_disponible);
            Assert.Equal("Código caducado", await usuarios.Promociones("VERANO2020"));
        }

        [Fact]
        public async Task ThePhoneIsValidatedWithThePinTheSmsCarried()
        {
            await Entrar("luis@example.com", "Luis12345");
            // The SMS text is expected on the console, so output is captured here and restored in
            // finally even if the call throws.
            var consola = Console.Out;
            var salida = new StringWriter();
            Console.SetOut(salida);
            try
            {
                Assert.NotNull(await usuarios.SendSMS("612345678"));
            }
            finally
            {
                Console.SetOut(consola);
            }
            // The PIN is the four digits that end the logged SMS line. The wrong PIN is chosen to
            // differ from it (1111 when the real PIN is 0000) and must yield null.
            var pin = Regex.Match(salida.ToString(), @"\[SMS a 612345678\] .* (\d{4})").Groups[1].Value;
            Assert.Null(await usuarios.ValidatePhone(pin == "0000" ? "1111" : "0000"));
            Assert.NotNull(await usuarios.ValidatePhone(pin));
            var cliente = await usuarios.GetClientData();
            Assert.True(cliente.telefono_validado);
            Assert.Equal("612345678", cliente.telefono);
        }

        [Fact]
        public async Task ACompanyByItsPinOnly()
        {
            await Entrar("ana@example.com", "Ana12345");
            var empresas = new EmpresaService();
            var empresa = await empresas.DameEmpresa("4321");
            Assert.Equal("Talleres Pérez", empresa.titulo);
            // numero is a string and keeps its leading zero; an unknown PIN gives a company with
            // id -1 rather than null.
            Assert.Equal("04781", empresa.numeros[0].numero);
            Assert.Equal(-1, (await empresas.DameEmpresa("1111")).id);
        }

        [Fact]
        public async Task ShippingOptionsThatArriveInTime()
        {
            await Entrar("ana@example.com", "Ana12345");
            // The sequences are compared in order, so options 1 and 3 must come back in that
            // order.
            Assert.Equal(new[] { 1, 3 }, (await new EmpresaService().EnviosDireccion(4)).Select(e => e.id));
        }

        [Fact]
        public async Task BuyingGroupUnitsLowersWhatIsLeft()
        {
            await Entrar("ana@example.com", "Ana12345");
            var grupos = new PenyaPublicaService();
            var grupo = (await grupos.ObtenerGruposDisponiblesAsync()).First(g => g.id == 1);
            Assert.Equal(4, grupo.num_participaciones_vendidas);
            // Buying 3 units of group 1 raises its sold count from 4 to 7 and gives Ana a second
            // participation.
            Assert.Equal("calnonex://pedido-ok", await Pagar(Url + "v1/preview?participacion={\"grupo_id\":1, \"unidades\":3}"));
            Assert.Equal(7, (await grupos.ObtenerGruposDisponiblesAsync()).First(g => g.id == 1).num_participaciones_vendidas);
            Assert.Equal(2, (await usuarios.ObtenerParticipaciones()).Count);
        }
    }
}
