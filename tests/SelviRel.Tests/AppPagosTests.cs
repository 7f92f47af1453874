/*
 * Tests of the app's money flows, each run against the API server the test starts: paying a quick
 * play, topping up by card with and without the card service's approval, continuing a bet after a
 * top-up, and collecting prizes to a bank account. Each test starts the app, signs in, sends
 * device commands and asserts on the printed screen text. The default account shows 75,50 € when
 * nothing has changed its balance, and the expected balances are that figure plus or minus each
 * payment.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SelviRel.Tests
{
    /// <summary>
    /// Inherits the phone, server and sign-in helpers of AppPrueba, so each test gets a fresh app
    /// and data folder.
    /// </summary>
    public class AppPagosTests : AppPrueba
    {
        // The first bet's numbers in the summary page's address, as My tickets writes them ("04 14 33 44 45").
        static string Numeros(string resumen) => string.Join(" ", Regex.Match(resumen, "\"numeros\":\\[([0-9,]+)\\]").Groups[1].Value
            .Split(',').Select(n => n.PadLeft(2, '0')));

        [Fact]
        public void AQuickPlayIsPaidOnTheSummaryPageAndShowsInMyTickets()
        {
            Arrancar();
            Entrar();
            // Posicion counts the #btnObtenerDecimos buttons printed before the first Euromillones
            // card, which gives that card's button index however the calendar orders the list.
            var resumen = Enviar("tap #btnObtenerDecimos[" + Posicion("EUROMILLONES") + "]", "screen");
            Assert.Contains("Euromillones, sorteo del", resumen);
            // Submitting pays from the balance: 75,50 € less the 2,50 € of the play leaves 73,00
            // €, and the app lands on page 2 of the main pager.
            var pantalla = Enviar("submit", "screen");
            Assert.Contains("#textMoneyPocket TextView \"73,00 €\"", pantalla);
            Assert.Contains("ViewPager page 2 of 4", pantalla);
            // The bet just paid, taken from the summary page, must appear among My tickets.
            Assert.Contains(Numeros(resumen), pantalla);
        }

        [Fact]
        public void ATopUpByCardTheCardServiceApprovesRaisesTheBalance()
        {
            Arrancar();
            Entrar();
            // The unpaid top-up test below never makes this call, and its balance stays at 75,50
            // €.
            global::Api.ApiServer.AprobarPagosConTarjeta(Url);
            Assert.Contains("Tarjeta **** **** **** 4242", Enviar("menu menu_ingresar", "tap +", "tap Ingresar", "screen"));
            var pantalla = Enviar("submit", "screen");
            // One tap on + before Ingresar gives a paid top-up that takes 75,50 € to 86,50 €, that
            // is 11,00 € more.
            Assert.Contains("#textMoneyPocket TextView \"86,50 €\"", pantalla);
            Assert.Contains("dialog \"Ingreso realizado\"", pantalla);
        }

        [Fact]
        public void AfterATopUpThePendingBetGoesOnToItsSummaryPage()
        {
            Arrancar();
            // Marta's balance is too low for five bets, so Jugar raises the Ingresar saldo dialog
            // before the bet can go on.
            Entrar("marta@example.com", "Marta12345");
            global::Api.ApiServer.AprobarPagosConTarjeta(Url);
            // Only the game's first card preselects draws by its weekday (a Tuesday takes Friday too); the last card's
            // screen selects that draw alone, whatever the day.
            Enviar("item #listViewJuegos " + Posicion("EUROMILLONES", ultima: true), "tap Automático", "tap +", "tap +", "tap +", "tap +", "tap +", "tap Jugar",
                "dialog Ingresar saldo", "tap Ingresar", "submit");
            Assert.Contains("¿Quieres continuar con la jugada ?", Pantalla());
            var resumen = Enviar("dialog Si", "screen");
            // Five bets at 2,50 € each make 12,50 €; the 20,00 € shown is the balance after the
            // top-up.
            Assert.Contains("5 apuestas, 12.50 € Total: 12.50 € Tu saldo: 20.00 €", resumen);
            Assert.StartsWith("PrevioEuromillones", Enviar("submit", "screen"));
            Assert.Contains(Numeros(resumen), Enviar("back", "tap #tab_mis_boletos", "screen"));
        }

        [Fact]
        public void CollectingAPrizeSendsItToTheBankAndShowsTheMovement()
        {
            Arrancar();
            Entrar();
            // Collecting 10,00 € takes 75,50 € to 65,50 €, shown as 65,5€ on the balance view and
            // 65,50 € in the pocket, on page 3 of the pager.
            var pantalla = Enviar("menu menu_cobrar", "tap +", "tap Cobrar", "screen");
            Assert.Contains("#container ViewPager page 3 of 4", pantalla);
            Assert.Contains("dialog \"Cobro realizado con éxito\"", pantalla);
            Assert.Contains("#textViewBalanceMiSaldo TextView \"65,5€\"", pantalla);
            Assert.Contains("#textMoneyPocket TextView \"65,50 €\"", pantalla);
            pantalla = Enviar("dialog Aceptar", "tap Ver", "screen");
            // Ver opens the movements, where the Cobro line is followed by its amount of -10.00 €.
            Assert.Matches("\\| Cobro\"\\s+#itemTextViewMovementPoints TextView \"-10.00 €\"", pantalla);
        }

        [Fact]
        public void AnUnpaidCardTopUpLeavesTheBalanceAsItWas()
        {
            Arrancar();
            Entrar();
            // Without the approval call, submitting the card form keeps the app on Ingresar, and
            // going back shows the balance untouched.
            Assert.StartsWith("Ingresar", Enviar("menu menu_ingresar", "tap Ingresar", "submit", "screen"));
            Assert.Contains("#textMoneyPocket TextView \"75,50 €\"", Enviar("back", "screen"));
        }

        [Fact]
        public void CollectingWithLessThanFiveEurosOfPrizesIsRefused()
        {
            Arrancar();
            // Luis's prizes come to less than 5 €, so Cobrar is refused with a toast and the
            // screen stays on Cobrar.
            Entrar("luis@example.com", "Luis12345");
            var pantalla = Enviar("menu menu_cobrar", "tap Cobrar", "screen");
            Assert.StartsWith("Cobrar", pantalla);
            Assert.Contains("toast \"Para cobrar premios el importe mínimo es 5€.\"", pantalla);
        }

        [Fact]
        public void CollectingToABadIbanIsRefused()
        {
            Arrancar();
            Entrar();
            var pantalla = Enviar("menu menu_cobrar", "type #et_cuentaBancaria ES0021000418450200051332", "tap Cobrar", "screen");
            Assert.Contains("\"El IBAN es inválido. Comprueba que lo has escrito correctamente.\"", pantalla);
            // The IBAN typed above is refused with a dialog; after dismissing it and going back,
            // the balance is unchanged.
            Assert.Contains("#textMoneyPocket TextView \"75,50 €\"", Enviar("dialog Aceptar", "back", "screen"));
        }
    }
}
