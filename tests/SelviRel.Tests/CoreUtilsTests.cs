/*
 * Unit tests that call the shared utility classes directly, with no app running: bet prices, the
 * IBAN check, profile status messages, prize category labels, board limits, random picks, Spanish
 * date texts, game ids and names, draw-date checks, JSON helpers and split balance text.
 * Cultura.En switches CurrentCulture only for the length of one action and puts the old culture
 * back in a finally block. This lets the date and balance checks run under es-ES without changing
 * the culture seen by other tests, even when an assert inside them fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using CalnoNex.Utils;
using RalsaRex.Enums;
using RalsaRex.Models;
using RalsaRex.Utils;
using Xunit;

namespace SelviRel.Tests
{
    static class Cultura
    {
        // Runs the action under the named culture ("" is the invariant one) and restores the old one.
        public static void En(string nombre, Action accion)
        {
            var anterior = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(nombre);
            try { accion(); }
            finally { CultureInfo.CurrentCulture = anterior; }
        }
    }

    public class CoreUtilsTests
    {
        [Fact]
        public void MultipleBetPricesPerGame()
        {
            // The second argument differs by game: a flag for Bonoloto and Primitiva, a second
            // count for El Gordo and Euromillones, and none for Quiniela.
            Assert.Equal(14, PreciosUtil.ObtenerPrecioBonoloto(8, false));    // C(8,6) = 28 bets x 0.50
            Assert.Equal(22, PreciosUtil.ObtenerPrecioBonoloto(5, true));
            Assert.Equal(44, PreciosUtil.ObtenerPrecioPrimitiva(5, true));
            Assert.Equal(7, PreciosUtil.ObtenerPrecioPrimitiva(7, false));
            Assert.Equal(9, PreciosUtil.ObtenerPrecioElGordo(6, 3));          // C(6,5) = 6 x 1.50
            Assert.Equal(45, PreciosUtil.ObtenerPrecioEuromillones(6, 3));    // 6 x C(3,2) = 3 x 2.50
            Assert.Equal(0.75, PreciosUtil.ObtenerPrecioQuiniela(14));
        }

        [Fact]
        public void IncompleteBoardsCostNothing()
        {
            // Five numbers without the flag cost 0, while the same five with the flag cost 22
            // above; a negative or too small second count also gives 0 rather than an error.
            Assert.Equal(0, PreciosUtil.ObtenerPrecioBonoloto(5, false));
            Assert.Equal(0, PreciosUtil.ObtenerPrecioElGordo(6, -1));
            Assert.Equal(0, PreciosUtil.ObtenerPrecioEuromillones(6, 1));
            Assert.Equal(0, PreciosUtil.ObtenerPrecioQuiniela(13));
            Assert.Equal(0, PreciosUtil.GetPriceByGame(TipoJuego.Nacional));
        }

        [Theory]
        [InlineData("ES91 2100 0418 4502 0005 1332", true)]
        [InlineData("es9121000418450200051332", true)]
        [InlineData("ES91 2100 0418 4502 0005 1333", false)]
        [InlineData(null, false)]
        public void IbanCheck(string iban, bool valido)
        {
            // A lowercase, unspaced form is accepted, and changing only the last digit fails
            // because the IBAN check digits no longer match; null gives false rather than
            // throwing.
            Assert.Equal(valido, UsuarioUtils.ValidateBankAccount(iban));
        }

        // The profile service hands over HttpStatusCode.ToString(): names for known codes, digits otherwise.
        [Theory]
        [InlineData(HttpStatusCode.OK, "Éxito")]
        [InlineData(HttpStatusCode.NoContent, "Éxito")]
        [InlineData((HttpStatusCode)490, "El DNI ya está en nuestro sistema")]
        [InlineData(HttpStatusCode.InternalServerError, "Error desconocido")]
        public void ProfileStatusCodeMessages(HttpStatusCode codigo, string texto)
        {
            // Contains is used, so the returned message may carry more text around the expected
            // phrase; (HttpStatusCode)490 has no name, so its ToString is "490".
            Assert.Contains(texto, StatusCodeUtils.MisDatosStatusCode(codigo.ToString()));
        }

        [Theory]
        [InlineData(false, TipoJuego.Bonoloto, 0, "Especial (6)")]
        [InlineData(false, TipoJuego.Euromillones, 6, "Categoría (4 aciertos + 0)")]
        [InlineData(false, TipoJuego.Quiniela, 6, "-")]
        [InlineData(false, TipoJuego.Nacional, 0, "Sin implementar")]
        [InlineData(true, TipoJuego.BonolotoPrimitiva, 1, "(5 aciertos + C)")]
        [InlineData(true, TipoJuego.Quiniela, 1, "1ª (14 aciertos)")]
        public void PrizeCategoryLabels(bool nueva, TipoJuego juego, int posicion, string etiqueta)
        {
            // The nueva flag picks ObtenerCategoriaNueva, otherwise ObtenerCategoria; Quiniela
            // gets "-" at position 6 in the older table and a first-category label at position 1
            // in the newer one.
            Assert.Equal(etiqueta, nueva ? EscrutinioUtils.ObtenerCategoriaNueva(juego, posicion) : EscrutinioUtils.ObtenerCategoria(juego, posicion));
        }

        [Theory]
        [InlineData(TipoJuego.Primitiva, 10, 0, true)]
        [InlineData(TipoJuego.Primitiva, 11, 0, false)]
        [InlineData(TipoJuego.Gordo, 5, 1, false)]
        [InlineData(TipoJuego.EuromillonesStars, 4, 0, true)]
        [InlineData(TipoJuego.Quiniela, 0, 0, false)]
        public void BoardLimits(TipoJuego juego, int casillas, int tablero, bool puede)
        {
            // Each row asks whether one more box may be marked with the given count on the given
            // board: Primitiva allows it at 10 and refuses it at 11, and Quiniela refuses even at
            // 0.
            Assert.Equal(puede, TableroUtils.PuedeAnyadirCasilla(juego, casillas, tablero));
        }

        [Fact]
        public void RandomPicksAreDistinctAndInRange()
        {
            var bonoloto = TableroUtils.BonolotoPrimitivaAleatorio(6);
            var gordo = TableroUtils.ElGordoAleatorio(5);
            var euro = TableroUtils.EuromillonesAleatorio(5);
            var estrellas = TableroUtils.EuromillonesEstrellasAleatorio(2);
            Assert.Equal(6, bonoloto.Distinct().Count());
            Assert.All(bonoloto, n => Assert.InRange(n, 1, 49));
            // El Gordo returns six values: five distinct numbers from 1 to 54, then a last one
            // from 0 to 9 that the next test calls the clave.
            Assert.Equal(6, gordo.Count);
            Assert.Equal(5, gordo.Take(5).Distinct().Count());
            Assert.All(gordo.Take(5), n => Assert.InRange(n, 1, 54));
            Assert.InRange(gordo[5], 0, 9);
            Assert.Equal(5, euro.Distinct().Count());
            Assert.All(euro, n => Assert.InRange(n, 1, 50));
            Assert.Equal(2, estrellas.Distinct().Count());
            Assert.All(estrellas, n => Assert.InRange(n, 1, 12));
        }

        [Fact]
        public void GordoRandomClaveCanBeZero()
        {
            // All ten values from 0 to 9 must appear within 300 picks; if each is equally likely,
            // a given one is missing with chance 0.9^300, about 2e-14, so an unseen zero points at
            // the code rather than at chance.
            var claves = Enumerable.Range(0, 300).Select(i => TableroUtils.ElGordoAleatorio(5)[5]).Distinct();
            Assert.Equal(Enumerable.Range(0, 10), claves.OrderBy(c => c));
        }

        [Fact]
        public void SpanishDateStrings()
        {
            // Under es-ES the weekday and month abbreviations come out in Spanish; the first three
            // dates are relative to DateTime.Today, and 3 January 2024 fell on a Wednesday.
            Cultura.En("es-ES", () =>
            {
                var fecha = CalendarioUtils.ObtenerFechaDatetime("2024-01-03");
                Assert.Equal("Hoy", CalendarioUtils.ObtenerFechaCuando(DateTime.Today));
                Assert.Equal("Mañana", CalendarioUtils.ObtenerFechaCuando(DateTime.Today.AddDays(1)));
                Assert.Equal("Ayer", CalendarioUtils.ObtenerFechaCuando(DateTime.Today.AddDays(-1)));
                Assert.Equal("Mié, 3 ene.", CalendarioUtils.ObtenerFechaCuando(fecha));
                Assert.Equal("03/01/2024", CalendarioUtils.ObtenerFechaStringEspanya(fecha));
                // Unlike the padded "03/01/2024" above, the dashed form drops leading zeros,
                // giving "2024-1-3".
                Assert.Equal("2024-1-3", CalendarioUtils.ObtenerFechaStringConGuiones(fecha));
                Assert.Equal("Miércoles, 3 de Enero de 2024", CalendarioUtils.ObtenerFechaCompleta(fecha));
                Assert.Equal("Hasta 5 de sep. a las 20:05h", CalendarioUtils.ObtenerFechaDatetimeHora("2024-09-05 20:05:00"));
                // "05/09/24 - 20:05" is read day first, as 5 September 2024, a Thursday.
                Assert.Equal("Jueves 20:05", CalendarioUtils.ObtenerDiaHora("05/09/24 - 20:05"));
            });
        }

        [Fact]
        public void GameNamesAndIds()
        {
            // Id 5 is named by the flag: true gives "El Gordo" and false gives "El Gordo de la
            // Primitiva"; id 2 has no name, and id 9 maps to Desconocido.
            Assert.Equal("El Gordo", JuegoUtils.ObtenerNombreSorteo(5, true));
            Assert.Equal("El Gordo de la Primitiva", JuegoUtils.ObtenerNombreSorteo(5, false));
            Assert.Equal("", JuegoUtils.ObtenerNombreSorteo(2, false));
            foreach (int id in new[] { 1, 3, 4, 5, 6, 7, 8, 11 })
                Assert.Equal(id, JuegoUtils.ObtenerJuegoID(JuegoUtils.obtenerTipoJuego(id)));
            Assert.Equal(TipoJuego.Desconocido, JuegoUtils.obtenerTipoJuego(9));
        }

        [Fact]
        public void BonolotoSingleBetNeedsEveryDrawOfTheWeek()
        {
            // semana holds every draw from Monday 1 to Saturday 6 January 2024, while otra shares
            // only 1 January, so only the first list passes the weekly check.
            var semana = new List<string> { "2024-01-01", "2024-01-02", "2024-01-03", "2024-01-04", "2024-01-05", "2024-01-06" };
            var otra = new List<string> { "2024-01-01", "2024-01-08", "2024-01-09", "2024-01-10", "2024-01-11", "2024-01-12" };
            Assert.True(JuegoUtils.CheckBonolotoSemanal("2024-01-01", 1, semana));
            Assert.False(JuegoUtils.CheckBonolotoSemanal("2024-01-01", 1, otra));
        }

        [Fact]
        public void FirstDateIsOnlyCheckedAgainstLaterDraws()
        {
            var sorteos = new List<Juegos> { new Juegos { fecha = "2024-01-01" }, new Juegos { fecha = "2024-01-03" } };
            // 2024-01-01 is the earlier of the two draws and gives true; 2024-01-03 comes after
            // another draw and gives false.
            Assert.True(SorteoUtils.EsPrimeraFecha(sorteos, "2024-01-01"));
            Assert.False(SorteoUtils.EsPrimeraFecha(sorteos, "2024-01-03"));
        }

        [Fact]
        public void JsonHelpers()
        {
            // The null bote is left out of the output entirely, not written as null.
            Assert.Equal("{\"fecha\":\"2024-01-01\"}", JSON.SerializeJSON(new { fecha = "2024-01-01", bote = (string)null }));
            var cliente = JSON.DeserializeClienteJSON("{\"identificacion\":\"12345678Z\",\"cliente\":{\"saldo_premios\":20,\"saldo_tarjeta\":10.5}}");
            Assert.Equal("12345678Z", cliente.identificacion);
            // The nested "cliente" object is read into saldoAvanzado, and the integer 20 compares
            // equal to the balance.
            Assert.Equal(20, cliente.saldoAvanzado.saldo_premios);
            Assert.Equal(2, JSON.DeserializeSorteosJSON("[{\"juego_id\":1},{\"juego_id\":3}]").Count);
        }

        [Fact]
        public void BalanceSplitsIntoWholeAndDecimalTextInSpanish()
        {
            Cultura.En("es-ES", () =>
            {
                // Under es-ES the decimal separator is a comma, so 12.5 splits into "12," with the
                // separator kept on the whole part and "50" padded to two decimal digits.
                var saldo = new Saldo(0, 12.5, 0);
                Assert.Equal("12,", saldo.SaldoEntero);
                Assert.Equal("50", saldo.SaldoDecimal);
            });
        }
    }
}
