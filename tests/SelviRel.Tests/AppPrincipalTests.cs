/*
 * Tests of the main screen's tabs: the home list of draws and its empty state, the results tab,
 * the balance tab with its movements and tour, My tickets with its order and filters, and a
 * purchase started from home. Rows are located through Fila, which splits the printed screen at
 * its [n] item markers and returns the index and text of the first item holding a string. Tests
 * therefore never depend on where the calendar places a game in a list.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SelviRel.Tests
{
    public class AppPrincipalTests : AppPrueba
    {
        [Fact]
        public void TheHomeTabListsTheWeeksDrawsAndADrawOpensItsBetScreen()
        {
            Arrancar();
            var inicio = Entrar();
            // Right after sign-in the pager shows page 0, the home tab.
            Assert.Contains("#container ViewPager page 0 of 4", inicio);
            var bonoloto = Fila(inicio, "\"BONOLOTO\"");
            // Expects a Spanish long date: a weekday, the day, 'de', the month, 'de' and a
            // four-digit year.
            Assert.Matches("#txtFechaSorteo TextView \"\\w+, \\d+ de \\w+ de \\d{4}\"", bonoloto.Texto);
            Assert.Matches("#txtAcumulado TextView \"[\\d.]+€\"", bonoloto.Texto);
            // The index from Fila is the list item to open, which lands on the Bonoloto bet
            // screen.
            Assert.StartsWith("PrevioBonoloto", Enviar("item #listViewJuegos " + bonoloto.Indice, "screen"));
        }

        [Fact]
        public void PullingHomeWithoutAnAnswerShowsTheEmptyState()
        {
            Arrancar();
            Assert.Contains("#listViewJuegos", Entrar());
            // With the server stopped the refresh gets no answer, so the list gives way to the
            // empty-state image.
            global::Api.ApiServer.Stop(Url);
            var sinJuegos = Enviar("refresh #juegosSwipeRefreshLayout", "screen");
            Assert.DoesNotContain("#listViewJuegos", sinJuegos);
            Assert.Contains("#imgJuegosNull", sinJuegos);
        }

        [Fact]
        public void TheResultsTabListsPastDrawsAndARowOpensThatDrawsResults()
        {
            Arrancar();
            Entrar();
            var resultados = Enviar("tap Resultados", "screen");
            var primitiva = Fila(resultados, "\"LA PRIMITIVA\"");
            Assert.Matches("Joker: \\d{7}", primitiva.Texto);
            // The row's space-separated winning numbers become an array that is compared, in
            // order, with the splcombinacion cells of the results screen.
            var numeros = Regex.Match(primitiva.Texto, "#textViewNumeroPremiado TextView \"([\\d ]+)\"").Groups[1].Value.Split(' ');
            var pantalla = Enviar("item #listViewResults " + primitiva.Indice, "screen");
            Assert.StartsWith("ResultsPrimitiva", pantalla);
            Assert.Equal(numeros, Regex.Matches(pantalla, "#resultados_splcombinacion\\d TextView \"(\\d+)\"").Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void TheBalanceTabShowsTheBalancesTheMovementsAndTheTour()
        {
            Arrancar();
            Entrar();
            var saldo = Enviar("tap Saldo", "screen");
            // 75,5€ in all is the 25,5€ of prizes plus the 50€ of card money.
            Assert.Contains("#textViewBalanceMiSaldo TextView \"75,5€\"", saldo);
            Assert.Contains("PREMIOS:\\n 25,5€", saldo);
            Assert.Contains("TARJETA:\\n 50€", saldo);
            // Ver swaps the balance view for the movements list, and Ocultar brings the balance
            // view back.
            var movimientos = Enviar("tap Ver", "screen");
            Assert.Contains("| Premio\"", movimientos);
            Assert.Contains("#itemTextViewMovementPoints TextView \"+50.00 €\"", movimientos);
            Assert.DoesNotContain("#textViewBalanceMiSaldo", movimientos);
            Assert.Contains("#textViewBalanceMiSaldo", Enviar("tap Ocultar", "screen"));
            Assert.StartsWith("InfoTourCoordinator", Enviar("tap Info", "screen"));
        }

        [Fact]
        public void MyTicketsListsTicketsAndParticipationsNewestFirstAndATicketOpensItsDetail()
        {
            Arrancar();
            Entrar();
            var boletos = Enviar("tap Mis boletos", "screen");
            // The text after 'SORTEO weekday,' is parsed with es-ES month names; comparing the
            // dates with a descending sort accepts equal dates but no older date before a newer
            // one.
            var fechas = Regex.Matches(boletos, "#TxtFechaSorteo TextView \"SORTEO \\w+, ([^\"]+)\"")
                .Select(m => DateTime.ParseExact(m.Groups[1].Value, "d 'de' MMMM 'de' yyyy", CultureInfo.GetCultureInfo("es-ES"))).ToList();
            Assert.Equal(fechas.OrderByDescending(d => d), fechas);
            Assert.Contains("\"PARTICIPACIÓN\"", boletos);
            // For this account the Escaneadas subtab shows no ticket list at all.
            Assert.DoesNotContain("#listViewBoletos", Enviar("tap Escaneadas", "screen"));
            var bonoloto = Fila(Enviar("tap Compradas", "screen"), "\"BONOLOTO\"");
            Assert.StartsWith("MultiDetail", Enviar("item #listViewBoletos " + bonoloto.Indice, "screen"));
        }

        [Fact]
        public void AGameFilterKeepsThatGamesTicketsAndLeavesParticipationsOut()
        {
            Arrancar();
            Entrar();
            Enviar("tap Mis boletos", "tap #cierraMisJugadasFilter", "tap Euromillones");
            var filtrada = Enviar("tap #aceptarFiltroMyTickets", "screen");
            // All the NameSorteo lines must be Euromillones ones, checked as two equal counts.
            Assert.Equal(Veces(filtrada, "#NameSorteo"), Veces(filtrada, "#NameSorteo TextView \"EUROMILLONES\""));
            Assert.DoesNotContain("PARTICIPACIÓN", filtrada);
            // Restoring the filter brings the participations back.
            Assert.Contains("\"PARTICIPACIÓN\"", Enviar("tap #cierraMisJugadasFilter", "tap #restaurarFiltroMyTickets", "screen"));
        }

        [Fact]
        public void APurchaseFromHomeComesBackToMyTicketsWithTheBalanceTaken()
        {
            Arrancar();
            var inicio = Entrar();
            // Counts the Bonoloto mentions in My tickets before buying, so a new ticket shows as a
            // higher count.
            int antes = Veces(Enviar("tap Mis boletos", "screen"), "\"BONOLOTO\"");
            // The Bonoloto index comes from the home screen printed at sign-in; Inicio first
            // returns to that tab.
            Enviar("tap Inicio", "item #listViewJuegos " + Fila(inicio, "\"BONOLOTO\"").Indice, "tap Jugar");
            var despues = Enviar("submit", "screen");
            Assert.StartsWith("MainActivity", despues);
            Assert.Contains("#container ViewPager page 2 of 4", despues);
            Assert.True(Veces(despues, "\"BONOLOTO\"") > antes);
            // The balance no longer reads 75,50 €, yet it keeps the euro format with two decimals.
            Assert.DoesNotContain("\"75,50 €\"", despues);
            Assert.Matches("#textMoneyPocket TextView \"\\d+,\\d\\d €\"", despues);
        }
    }
}
