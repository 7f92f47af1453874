/*
 * Drives the app through the betting screens of Bonoloto, La Primitiva, Euromillones, El Gordo and
 * La Quiniela, then pays and checks what My tickets shows. Every test starts the app with
 * Arrancar, signs in with Entrar, opens a draw through Abrir and then chains commands through
 * Enviar, and the assertions search the text returned for a trailing "screen" command. Tocar and
 * Quiniela turn numbers and signs into tap commands for the board buttons. Order matters: boards
 * are filled before "tap Jugar", and from a board the first Jugar returns to the draw screen while
 * the second reaches the summary that "submit" pays.
 */
using System.Linq;
using Xunit;

namespace SelviRel.Tests
{
    public class AppApuestasTests : AppPrueba
    {
        // From the main screen, opens the first draw of that game in the home list.
        string Abrir(string juego)
        {
            // Tapping the home tab first brings the game list back into view when another tab is
            // showing, and the returned screen text lets callers check the draw's starting values.
            Enviar("tap #tab_inicio");
            return Enviar("item #listViewJuegos " + Posicion(juego), "screen");
        }

        /// <summary>
        /// Each number becomes "tap #btnN", so Tocar(3, 9) yields "tap #btn3" and "tap #btn9";
        /// Enviar receives the whole array in one call and taps the buttons in that order on the
        /// board in view.
        /// </summary>
        static string[] Tocar(params int[] botones) => botones.Select(b => "tap #btn" + b).ToArray();

        // A Quiniela board: the sign of each of the 14 matches, "1", "X" or "2".
        static string[] Quiniela(string signos) => signos.Select((s, i) => "tap #btn" + (3 * i + "1X2".IndexOf(s) + 1)).ToArray();

        [Fact]
        public void ABonolotoBetOfABoardByHandAndOneAtRandomIsPaidAndShowsInMyTickets()
        {
            Arrancar();
            Entrar();
            var previo = Abrir("BONOLOTO");
            // The draw screen opens with two bets already counted and a non-zero price; the
            // birth-date test below plays these without filling a board.
            Assert.Contains("#numeroApuestasTextView TextView \"2\"", previo);
            Assert.DoesNotContain("#precios TextView \"0€\"", previo);
            Enviar("tap Manual");
            Enviar(Tocar(3, 9, 14, 22, 35, 41));
            // Paging the container to its second board and tapping Aleatorio fills it at random;
            // 1€ is the two boards at 0.50 € each.
            Assert.Contains("#importe TextView \"1€\"", Enviar("page #container 1", "tap Aleatorio", "screen"));
            Assert.Contains("#numeroApuestasTextView TextView \"2\"", Enviar("tap Jugar", "screen"));
            // Only the prefix is matched because the second board's numbers are random.
            Assert.Contains("\"apuestas\":[{\"numeros\":[3,9,14,22,35,41]},{\"numeros\":[", Enviar("tap Jugar", "screen"));
            var pantalla = Enviar("submit", "screen");
            Assert.Contains("toast \"¡Compra realizada!", pantalla);
            Assert.Contains("03 09 14 22 35 41", pantalla);
        }

        [Fact]
        public void APrimitivaBetWithJokerIsPaidAndShowsInMyTickets()
        {
            Arrancar();
            Entrar();
            Abrir("LA PRIMITIVA");
            Enviar("tap Manual");
            Enviar(Tocar(2, 5, 17, 28, 33, 46));
            // The Joker is switched on from the draw screen between the two Jugar taps, so the
            // JSON carries it at ticket level beside the bets, and 2.00 € is the 1 € bet plus the
            // 1 € Joker.
            var resumen = Enviar("tap Jugar", "tap #joker_btn", "tap Jugar", "screen");
            Assert.Contains("\"joker\":1,\"apuestas\":[{\"numeros\":[2,5,17,28,33,46]}]", resumen);
            Assert.Contains("1 apuesta, 2.00 €", resumen);
            Assert.Contains("02 05 17 28 33 46", Enviar("submit", "screen"));
        }

        [Fact]
        public void AnEuromillonesBetWithItsStarsIsPaidAndShowsInMyTickets()
        {
            Arrancar();
            Entrar();
            Abrir("EUROMILLONES");
            Enviar("tap Manual");
            Enviar(Tocar(5, 12, 26, 38, 47));
            // The stars are tapped 9 then 4, but the bet's JSON lists them sorted as [4,9] and the
            // ticket shows ★ 04 ★ 09.
            Assert.Contains("#importe TextView \"2,5€\"", Enviar("tap #btnStar9", "tap #btnStar4", "screen"));
            Assert.Contains("{\"numeros\":[5,12,26,38,47],\"estrellas\":[4,9]}", Enviar("tap Jugar", "tap Jugar", "screen"));
            Assert.Contains("05 12 26 38 47 ★ 04 ★ 09", Enviar("submit", "screen"));
        }

        [Fact]
        public void AnElGordoBetWithItsClaveIsPaidAndShowsInMyTickets()
        {
            Arrancar();
            Entrar();
            Assert.Contains("#textView_precio TextView \"1,5€\"", Abrir("EL GORDO DE LA PRIMITIVA"));
            Enviar("tap Manual");
            Enviar(Tocar(6, 13, 29, 44, 52));
            // Two clave buttons are tapped, 2 then 7, and only the later one is kept: the bet
            // carries "clave":7 and the ticket shows R: 7.
            var resumen = Enviar("tap #btnClave2", "tap #btnClave7", "tap Jugar", "tap Jugar", "screen");
            Assert.Contains("\"clave\":7,\"apuestas\":[{\"numeros\":[6,13,29,44,52]}]", resumen);
            Assert.Contains("06 13 29 44 52 R: 7", Enviar("submit", "screen"));
        }

        [FactConSorteo(11, Necesidad.Venta)]
        public void AQuinielaBetOfABoardByHandAndOneAtRandomIsPaidAndShowsInMyTickets()
        {
            Arrancar();
            Entrar();
            Assert.Contains("#pronostico_14 TextView \"14.", Abrir("LA QUINIELA"));
            Enviar(Quiniela("X21X1221XX1122"));
            // btn_pleno1_2 and btn_pleno2_m set the two halves of the pleno al 15, sent as
            // ["2","M"]; paging #viewPager to 1 moves to a second board, which is filled at
            // random.
            Enviar("tap #btn_pleno1_2", "tap #btn_pleno2_m", "page #viewPager 1", "tap Aleatorio");
            Assert.Contains("\"pleno_15\":[\"2\",\"M\"]", Enviar("tap Jugar", "screen"));
            // The ticket joins the 14 signs of the first board and the two pleno values with
            // dashes.
            Assert.Contains("X-2-1-X-1-2-2-1-X-X-1-1-2-2-2-M", Enviar("submit", "screen"));
        }

        [Fact]
        public void IncompleteBoardsAreRefused()
        {
            Arrancar();
            Entrar();
            Abrir("BONOLOTO");
            Enviar("tap Manual");
            // Four of the six numbers leave the board incomplete, so Jugar stays on the board and
            // shows a toast.
            Enviar(Tocar(3, 9, 14, 22));
            var pantalla = Enviar("tap Jugar", "screen");
            Assert.StartsWith("TableroBonoloto", pantalla);
            Assert.Contains("toast \"No se ha completado ninguna apuesta\"", pantalla);

            Enviar("back", "back");
            Abrir("EL GORDO DE LA PRIMITIVA");
            Enviar("tap Manual");
            // Five numbers without a clave also count as incomplete for El Gordo.
            Enviar(Tocar(6, 13, 29, 44, 52));
            Assert.Contains("toast \"No se ha completado ninguna apuesta\"", Enviar("tap Jugar", "screen"));
        }

        [FactConSorteo(11, Necesidad.Tarjeta)]
        public void IncompleteQuinielaBoardsAreRefused()
        {
            Arrancar();
            Entrar();
            Abrir("LA QUINIELA");
            // A single filled board with its pleno is refused, because a Quiniela needs at least
            // two bets.
            Enviar(Quiniela("11111111111111"));
            Enviar("tap #btn_pleno1_0", "tap #btn_pleno2_1");
            Assert.Contains("toast \"El mínimo son dos apuestas ;)\"", Enviar("tap Jugar", "screen"));
            // After a random second board, tapping btn_pleno1_0 again clears that half of the
            // pleno, so the play is now refused for the missing pleno.
            Enviar("page #viewPager 1", "tap Aleatorio", "page #viewPager 0", "tap #btn_pleno1_0");
            var pantalla = Enviar("tap Jugar", "screen");
            Assert.StartsWith("TableroQuiniela", pantalla);
            Assert.Contains("toast \"El pleno al 15 es necesario para completar la apuesta ;)\"", pantalla);
        }

        [Fact]
        public void OnlyTheFirstBoardTakesMoreNumbersAndThenOnlyAlone()
        {
            Arrancar();
            Entrar();
            Abrir("BONOLOTO");
            Enviar("tap Manual", "page #container 1");
            Enviar(Tocar(1, 2, 3, 4, 5, 6));
            // The numbers so far went to the second board, and a seventh one is refused there:
            // only the first board may take more than six.
            Assert.Contains("toast \"Ya has seleccionado todas las casillas ;)\"", Enviar("tap #btn7", "screen"));
            Enviar("page #container 0");
            Enviar(Tocar(10, 11, 12, 13, 14, 15));
            // With the second board complete, a seventh number on the first board is refused too.
            Assert.Contains("toast \"No puedes jugar una múltiple si has completado más apuestas en el boleto\"", Enviar("tap #btn16", "screen"));
            Enviar("page #container 1", "tap Borrar", "page #container 0", "tap #btn16");
            // After the second board is cleared, the first takes seven numbers: C(7,6) = 7 bets of
            // six, and 7 × 0.50 € = 3,5 €, matching the count of 7 checked below.
            Assert.Contains("#importe TextView \"3,5€\"", Pantalla());
            // A multiple on the first board bars even a single number on the second.
            Assert.Contains("toast \"Sólo se permite una apuesta múltiple por boleto\"", Enviar("page #container 1", "tap #btn1", "screen"));
            Assert.Contains("#numeroApuestasTextView TextView \"7\"", Enviar("tap Jugar", "screen"));
        }

        [Fact]
        public void OneBonolotoBetMustCoverTheRestOfTheWeek()
        {
            Arrancar();
            Entrar();
            Abrir("BONOLOTO");
            Enviar("tap Manual");
            Enviar(Tocar(3, 9, 14, 22, 35, 41));
            // After one bet, picking the second entry of #reciclerView, which the toast shows is
            // not a weekly play, makes the second Jugar stay on the draw screen.
            var pantalla = Enviar("tap Jugar", "item #reciclerView 1", "tap Jugar", "screen");
            Assert.StartsWith("PrevioBonoloto", pantalla);
            Assert.Contains("toast \"En Bonoloto sólo puedes realizar jugadas de una apuesta si es semanal\"", pantalla);
        }

        [Fact]
        public void WithoutABirthDateThePlayAsksForItBeforeThePaymentPage()
        {
            Arrancar();
            Entrar("pablo@example.com", "Pablo12345");
            // The server at Url is told to approve card payments before the account tops up its
            // balance through menu_ingresar.
            global::Api.ApiServer.AprobarPagosConTarjeta(Url);
            Enviar("menu menu_ingresar", "tap Ingresar", "submit", "dialog Aceptar");
            Abrir("BONOLOTO");
            // Jugar here plays the two bets the draw screen starts with; because the account has
            // no birth date, it stops on an Aviso dialog instead of going to payment.
            var pantalla = Enviar("tap Jugar", "screen");
            Assert.StartsWith("PrevioBonoloto", pantalla);
            Assert.Contains("dialog \"Aviso\"", pantalla);
            Assert.Contains("toast \"Fecha actualizada\"", Enviar("dialog Introducir fecha", "dialog Aceptar", "screen"));
            Assert.StartsWith("TPV_Virtual", Enviar("dialog Aceptar", "tap Jugar", "screen"));
        }
    }
}
