/*
 * Exercises helpers that read the shared Constants.cliente and the current culture: the balance
 * steppers for collecting and depositing, the rule for collecting prizes, and the purchase preview
 * URL. Each case swaps in its own client through ConCliente so that it doesn't leak into other
 * tests.
 */
using System;
using CalnoNex.Utils;
using RalsaRex;
using RalsaRex.Enums;
using RalsaRex.Models;
using RalsaRex.Utils;
using Xunit;

namespace SelviRel.Tests
{
    // These jobs read RalsaRex.Constants, which the "Api" collection's tests set.
    [Collection("Api")]
    public class CoreConstantsTests
    {
        /// <summary>
        /// Restores the previous client in finally, so a failed assertion still leaves
        /// Constants.cliente as it was for the rest of the collection.
        /// </summary>
        static void ConCliente(Cliente cliente, Action accion)
        {
            var anterior = Constants.cliente;
            Constants.cliente = cliente;
            try { accion(); }
            finally { Constants.cliente = anterior; }
        }

        [Fact]
        public void BalanceSteppers()
        {
            // The second Saldo field is the prize balance that SumarCobrar caps at: 10€ plus a 5€
            // step would pass 12, so it stops at 12€.
            ConCliente(new Cliente { saldoAvanzado = new Saldo(0, 12, 0) }, () =>
            {
                Assert.Equal("10€", SaldoUtils.SumarCobrar("5€"));
                Assert.Equal("12€", SaldoUtils.SumarCobrar("10€"));   // capped by saldo_premios
                Assert.Equal("11€", SaldoUtils.RestarCobrar("12€"));  // off a block: one by one
                Assert.Equal("5€", SaldoUtils.RestarCobrar("10€"));
                Assert.Equal("5€", SaldoUtils.RestarCobrar("5€"));
                Assert.Equal("15€", SaldoUtils.SumarIngresar("10€"));
                Assert.Equal("5€", SaldoUtils.RestarIngresar("5€"));
                // Text that isn't a number comes back unchanged.
                Assert.Equal("x€", SaldoUtils.SumarIngresar("x€"));
            });
        }

        [Fact]
        public void CollectNeedsDniAndFiveEurosOfPrizes()
        {
            // A null client counts as having neither a DNI nor the right to collect.
            ConCliente(null, () => Assert.False(UsuarioUtils.TieneDNI() || UsuarioUtils.PuedeCobrar()));
            // An empty identificacion fails TieneDNI, and 4.99 in prizes falls short of five euros
            // even with 100 in the third field.
            ConCliente(new Cliente { identificacion = "", saldoAvanzado = new Saldo(0, 4.99, 100) }, () =>
                Assert.False(UsuarioUtils.TieneDNI() || UsuarioUtils.PuedeCobrar()));
            ConCliente(new Cliente { identificacion = "12345678Z", saldoAvanzado = new Saldo(0, 5, 0) }, () =>
                Assert.True(UsuarioUtils.TieneDNI() && UsuarioUtils.PuedeCobrar()));
        }

        [Fact]
        public void PurchasePreviewUrlInSpanish()
        {
            // Under es-ES, 3.5.ToString() gives "3,5", yet the URL must carry 3.5 with a point,
            // Gordo as juego_id 5, and the bet JSON wrapped in apuestas.
            Cultura.En("es-ES", () =>
            {
                string url = JuegoUtils.CrearUrlCompra(TipoJuego.Gordo, "\"2024-01-07\"", 3.5.ToString(), "{\"numeros\":[1,2,3,4,5]}", 7);
                Assert.Equal(ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":5,\"sorteos\":[\"2024-01-07\"],\"precio\":3.5,"
                    + "\"abono\":false,\"clave\":7,\"apuestas\":[{\"numeros\":[1,2,3,4,5]}]}]", url);
            });
        }
    }
}
