/*
 * Covers buying from the home cards and screens: national lottery décimos from stock, quick plays
 * of each card, group plays and repeating a past bet. Each purchase reaches a summary whose text
 * is checked, and "submit" pays it. The balance then shown is the 75,50 € this account starts with
 * minus the amount paid, for example 75,50 − 6 = 69,50 for two décimos. Posicion gives a card's
 * index in the home list, and Fila finds a row in a screen's text for index-suffixed commands such
 * as "tap REPETIR[i]".
 */
using Xunit;

namespace SelviRel.Tests
{
    public class AppLoteriaTests : AppPrueba
    {
        [Fact]
        public void TenthsChosenFromTheStockArePaidAndShowInMyTickets()
        {
            Arrancar();
            Entrar();
            // Thursday's draw sells its décimos at 3 €, Saturday's at 6 €.
            var previo = Enviar("item #listViewJuegos " + Posicion("LOTERÍA NACIONAL", "Jueves"), "screen");
            Assert.StartsWith("PrevioLoteria", previo);
            Assert.Matches("#StockTextView TextView \"12345\"\\s+#StockTextView3 TextView \"Quedan 10\"", previo);
            // + adds one décimo of the first number, and +[1] twice then -[1] once leave one of
            // the second: two décimos at 3 € make 6€.
            Assert.Contains("#abono_textview TextView \"6€\"", Enviar("tap +", "tap +[1]", "tap +[1]", "tap -[1]", "screen"));
            var resumen = Enviar("tap Jugar", "screen");
            Assert.Contains("décimo 12345, 3.00 €", resumen);
            Assert.Contains("décimo 54321, 3.00 € Total: 6.00 €", resumen);
            var pantalla = Enviar("submit", "screen");
            Assert.Contains("toast \"¡Compra realizada! En cuanto validemos tus décimos", pantalla);
            Assert.Contains("#textMoneyPocket TextView \"69,50 €\"", pantalla);
            // After paying, the main screen moves to page 2 of its four, where the bought number
            // is listed.
            Assert.Contains("ViewPager page 2 of 4", pantalla);
            Assert.Contains("#TxtNumbers TextView \"54321\"", pantalla);
        }

        [Fact]
        public void TheStockSearchFiltersByEndingAndAFullNumberAsksTheServer()
        {
            Arrancar();
            Entrar();
            Enviar("item #listViewJuegos " + Posicion("LOTERÍA NACIONAL"), "menu menu_searchview");
            // A short entry filters the stock by ending: 21 keeps 54321 and drops 12345.
            var terminacion = Enviar("type #menu_searchview 21", "screen");
            Assert.Contains("\"54321\"", terminacion);
            Assert.DoesNotContain("\"12345\"", terminacion);
            Assert.Contains("\"Quedan 10\"", Enviar("type #menu_searchview 12345", "screen"));
            // A number the shop lacks: the outlets that hold it, each with its phone.
            var otras = Enviar("type #menu_searchview 99999", "screen");
            // The outlet counts are only checked to be multiples of ten.
            Assert.Matches("#StockTextView TextView \"[^\"]+ - \\w+\"\\s+#StockTextView3 TextView \"Tiene \\d+0 décimos\"", otras);
            Assert.Matches("leaving the app: android.intent.action.CALL tel:9\\d{8}", Enviar("tap #telefonoImageView"));
        }

        [Fact]
        public void TheQuickPlayOfACardBuysThatCardsGame()
        {
            Arrancar();
            Entrar();
            var resumen = Enviar("tap #btnJugar[" + Posicion("LA PRIMITIVA") + "]", "screen");
            Assert.Contains("La Primitiva, sorteo del", resumen);
            // The quick play buys the card's two default bets for 2.00 €, which leaves 73,50 €.
            Assert.Contains("2 apuestas, 2.00 € Total: 2.00 €", resumen);
            var pantalla = Enviar("submit", "screen");
            Assert.Contains("#textMoneyPocket TextView \"73,50 €\"", pantalla);
            Assert.Contains("ViewPager page 2 of 4", pantalla);
            Assert.Contains("#textViewBalanceMiSaldo TextView \"73,5€\"", Enviar("tap #tab_saldo", "screen"));
            Enviar("tap Inicio");
            // The lottery card's quick play picks one of the five stock numbers, so the regex
            // accepts any of them.
            Assert.Matches("Lotería Nacional, sorteo del [\\d/]+: décimo (12345|54321|00777|27182|31415), 3.00 €",
                Enviar("tap #btnObtenerDecimos[" + Posicion("LOTERÍA NACIONAL", "Jueves") + "]", "screen"));
        }

        [FactConSorteo(11, Necesidad.Venta)]
        public void TheQuinielaCardQuickPlaysTheQuiniela()
        {
            Arrancar();
            Entrar();
            Assert.Matches("La Quiniela, sorteo del [\\d/]+: 2 apuestas", Enviar("tap #btnJugar[" + Posicion("LA QUINIELA") + "]", "screen"));
        }

        [FactConSorteo(8, Necesidad.Venta)]
        public void TheNinyoCardQuickPlaysTheNinyo()
        {
            Arrancar();
            Entrar();
            Assert.Matches("Lotería del Niño, sorteo del [\\d/]+: décimo \\d{5}, 20.00 €", Enviar("tap #btnJugar[" + Posicion("SORTEO DEL NIÑO") + "]", "screen"));
            // The paid décimo is shared from My tickets with its own link.
            var fila = Fila(Enviar("submit", "screen"), "#NameSorteo TextView \"SORTEO DEL NIÑO\"").Indice;
            Assert.Matches(@"compartir su jugada de Sorteo del Niño .*Puedes aceptar aquí: http://127\.0\.0\.1:\d+/compartida/08", Enviar("tap #TxtCompartirSorteo[" + fila + "]"));
        }

        [Fact]
        public void WithTooLittleBalanceAPlayOffersATopUp()
        {
            Arrancar();
            Entrar("pablo@example.com", "Pablo12345");
            // This account's balance covers neither the quick play nor a single décimo from the
            // stock screen.
            Assert.Contains("dialog \"Saldo insuficiente\"", Enviar("tap #btnJugar[" + Posicion("LA PRIMITIVA") + "]", "screen"));
            Assert.StartsWith("Ingresar", Enviar("dialog Ingresar saldo", "screen"));
            Enviar("back");
            Enviar("item #listViewJuegos " + Posicion("LOTERÍA NACIONAL"), "tap +", "tap Jugar");
            Assert.Contains("dialog \"Saldo insuficiente\"", Pantalla());
        }

        [FactConSorteo(6, Necesidad.Tarjeta)]
        public void AGroupPlayFromAHomeCardBuysUnitsAndShowsTheParticipation()
        {
            Arrancar();
            Entrar();
            var penyas = Enviar("tap SORTEO DE NAVIDAD", "screen");
            Assert.StartsWith("JugarConPenyaActivity", penyas);
            Assert.Contains("#textTitle TextView \"Peña Euromillones\"", penyas);
            // Each tap adds one unit of the first group: two make 10€ at 5 € each, and the balance
            // falls to 65,50 €.
            Assert.Contains("#txtPreviousAmount TextView \"10€\"", Enviar("tap #incrementPlusBtn", "tap #incrementPlusBtn", "screen"));
            Assert.Contains("Peña Euromillones: 2 participaciones, 10.00 €", Enviar("tap #barrainferior_JuegoPenya", "screen"));
            var pantalla = Enviar("submit", "screen");
            Assert.StartsWith("MainActivity", pantalla);
            Assert.Contains("#textMoneyPocket TextView \"65,50 €\"", pantalla);
            // Veces counts the group's rows in the ticket list, one per unit, so 2.
            Assert.Equal(2, Veces(pantalla, "#TxtNumbers TextView \"Peña Euromillones\""));
        }

        [FactConSorteo(6, Necesidad.Tarjeta)]
        public void TheUnitsOfAnotherGroupCountFromZero()
        {
            Arrancar();
            Entrar();
            // Three units of the first group, then one of the second: the summary holds only the
            // second group's single unit, so switching groups drops the other's count.
            Enviar("tap SORTEO DE NAVIDAD", "tap #incrementPlusBtn", "tap #incrementPlusBtn", "tap #incrementPlusBtn", "tap #incrementPlusBtn[1]");
            Assert.Contains("Peña Primitiva: 1 participaciones, 2.00 € Total: 2.00 €", Enviar("tap #barrainferior_JuegoPenya", "screen"));
        }

        [Fact]
        public void RepeatingABetReportsAPurchaseOnlyWhenThePaymentPageIsPaid()
        {
            Arrancar();
            Entrar();
            var boletos = Enviar("tap Mis boletos", "screen");
            var fila = Fila(boletos, "\"LA PRIMITIVA\"").Indice;
            // Leaving the payment page through its Volver link returns to the repeat screen with
            // no purchase made.
            Assert.Contains("#ImporteRepetirJuego", Enviar("tap REPETIR[" + fila + "]", "tap Aceptar", "link Volver", "screen"));
            Assert.DoesNotContain("Compra realizada", Pantalla());
            // Aleatorios and Próximo sorteo turn the repeat into one random bet for the next draw,
            // costing 2€.
            Assert.Contains("#ImporteRepetirJuego TextView \"2€\"", Enviar("tap Aleatorios", "tap Próximo sorteo", "screen"));
            var resumen = Enviar("tap Aceptar", "screen");
            Assert.Matches("La Primitiva, sorteo del [\\d/]+: 1 apuesta, 2.00 € Total: 2.00 €", resumen);
            // The bet is now random, so the original numbers are not in the summary.
            Assert.DoesNotContain("[1,8,15,22,36,44]", resumen);
            var detalle = Enviar("submit", "screen");
            Assert.StartsWith("MultiDetail", detalle);
            Assert.Contains("toast \"¡Compra realizada! En cuanto validemos tu jugada te enviaremos el reintegro.", detalle);
            // The detail opened after paying belongs to a new play, not #5002.
            Assert.DoesNotContain("Jugada #5002", detalle);
        }
    }
}
