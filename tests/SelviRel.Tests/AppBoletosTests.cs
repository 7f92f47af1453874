/*
 * Tests that drive the running app by sending text commands through Enviar (tap, back, menu,
 * dialog, refresh, scan, item, screen) and then check the text it returns for screens, toasts and
 * intents that leave the app. Most tests start from MisBoletos, which opens the signed-in user's
 * tickets tab, and then pick a ticket by its game name with AbrirBoleto. The two sharing tests
 * first call Compartir, which goes through UsuarioService and swaps Constants.user between the
 * owner's and the friend's sessions before the UI sign-in. The scanning tests take a real barcode
 * from the ticket's original picture through Codigo and then read or rewrite the scans stored in
 * Constants.bdLocal.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CalnoNex.Models;
using RalsaRex;
using RalsaRex.Services;
using Xunit;

namespace SelviRel.Tests
{
    // A ticket's detail (order, original, prizes, certificate, its actions) and scanning paper tickets.
    public class AppBoletosTests : AppPrueba
    {
        /// <summary>Signs in and shows My tickets; returns the screen.</summary>
        string MisBoletos()
        {
            Arrancar();
            Entrar();
            // Enviar runs its commands in the order given; the trailing "screen" is what makes the
            // returned text hold the tab's content.
            return Enviar("tap #tab_mis_boletos", "screen");
        }

        /// <summary>The barcode of the open ticket, read from its original's picture.</summary>
        string Codigo() => Regex.Match(Enviar("tap Original", "screen"), @"resguardos/(\d+)\.png").Groups[1].Value;

        /// <summary>
        /// "Cargando jugada" must be gone, so the asserts read the loaded detail of order 5001 and
        /// not its placeholder; the bet numbers appear with the wide spacing the TextView shows.
        /// </summary>
        [Fact]
        public void ATicketOpensOnItsOrderWithTheDetailOfItsGame()
        {
            MisBoletos();
            var detalle = AbrirBoleto("BONOLOTO");
            Assert.StartsWith("MultiDetail", detalle);
            Assert.Contains("\"Jugada #5001\"", detalle);
            Assert.Contains("#textApuesta1 TextView \"03      17      20      31      40      45\"", detalle);
            Assert.DoesNotContain("Cargando jugada", detalle);
        }

        [Fact]
        public void ElGordoAndATenthOpenTheirDetailToo()
        {
            MisBoletos();
            Assert.Contains("#juegoTitulo TextView \"El Gordo\"", AbrirBoleto("EL GORDO DE LA PRIMITIVA"));
            // Going back to the list lets the tenth be opened from it in the same session.
            Enviar("back");
            var decimo = AbrirBoleto("LOTERÍA NACIONAL");
            Assert.Contains("#numberDetail TextView \"Número 31415", decimo);
            Assert.Contains("uploads/emails/decimo-", decimo);
        }

        [Fact]
        public void TheOriginalShowsTheReceiptPicture()
        {
            MisBoletos();
            AbrirBoleto("BONOLOTO");
            // The regex accepts any local port and any digits after the receipt prefix, so only
            // the path shape and host are fixed.
            Assert.Matches(@"#image ImageView <http://127\.0\.0\.1:\d+/uploads/resguardos/01000050\d+\.png>", Enviar("tap Original", "screen"));
        }

        [Fact]
        public void PrizesCheckADrawnTicketAndTellAnOpenDrawIsNotClosed()
        {
            MisBoletos();
            AbrirBoleto("BONOLOTO");
            var premios = Enviar("tap Premios", "screen");
            Assert.Contains("#checker_prize_txt_game TextView \"Bonoloto\"", premios);
            Assert.Contains("#checker_prize_txt_num_bets TextView \"2 APUESTA(S)\"", premios);
            Enviar("back");
            AbrirBoleto("LA PRIMITIVA");
            // LA PRIMITIVA's draw is still open, so Premios only raises a toast, and the screen
            // text still holds that ticket's detail title.
            var abierto = Enviar("tap Premios", "screen");
            Assert.Contains("toast \"El sorteo todavía no se ha cerrado\"", abierto);
            Assert.Contains("#juegoTitulo TextView \"La Primitiva\"", abierto);
        }

        [Fact]
        public void TheCertificateOpensAsAPdf()
        {
            MisBoletos();
            AbrirBoleto("BONOLOTO");
            // The certificate is reached from the detail's options menu rather than a tab, and it
            // has to open in the PDF viewer with a single page.
            var pdf = Enviar("menu action_blockchain", "screen");
            Assert.StartsWith("PdfViewer", pdf);
            Assert.Contains("\"Certificación Blockchain\"", pdf);
            Assert.Contains("PDF: 1 pages", pdf);
        }

        [Fact]
        public void SubscribingFromTheDetailCanBeCancelledThere()
        {
            MisBoletos();
            AbrirBoleto("LA PRIMITIVA");
            Assert.Contains("¡Enhorabuena!, Te has abonado correctamente", Enviar("tap ABONARSE", "dialog Aceptar", "screen"));
            // Going back and pulling to refresh reloads the list, so when the ticket is opened
            // again it shows the new subscription as a CANCELAR button.
            Enviar("back", "refresh #refresher");
            Assert.Contains("#textAbonarse TextView \"CANCELAR\"", AbrirBoleto("LA PRIMITIVA"));
            Assert.Contains("¡Hecho!, Has eliminado correctamente el abono", Enviar("tap CANCELAR", "dialog Aceptar", "screen"));
        }

        [Fact]
        public void SharingHandsTheTicketsLinkToAnotherApp()
        {
            MisBoletos();
            AbrirBoleto("LA PRIMITIVA");
            // Without a trailing "screen", the returned text is the note that the app is being
            // left with a SEND intent, and the share link must end in compartida followed by the
            // ticket's code.
            var salida = Enviar("tap COMPARTIR");
            Assert.Matches(@"leaving the app: android\.intent\.action\.SEND .*compartir su jugada de La primitiva .*Puedes aceptar aquí: http://127\.0\.0\.1:\d+/compartida/04000050\d+", salida);
        }

        /// <summary>Through the API, the owner shares the ticket with the friend, who accepts it.</summary>
        static async Task Compartir(int jugada, string email, string password, int amigo, string emailAmigo, string passwordAmigo)
        {
            var servicio = new UsuarioService();
            // The owner's session goes into Constants.user before the share, and the friend's
            // session replaces it before the invitation is accepted.
            Constants.user = await servicio.IniciarSesion(email, password);
            Assert.True(await servicio.CompartirConAmigoPorID(jugada, amigo));
            // Single fails the test unless exactly one invitation in the returned list is for the
            // friend's id.
            var invitacion = (await servicio.ObtenerInvitaciones(jugada, 10, 0)).Single(i => i.InvitadoId == amigo);
            Constants.user = await servicio.IniciarSesion(emailAmigo, passwordAmigo);
            Assert.True(await servicio.AceptarInvitacionJugada(invitacion.Id.ToString(), true));
            // Clearing Constants.user means no API session is left over for the app's own sign-in
            // that follows.
            Constants.user = null;
        }

        [Fact]
        public async Task AFriendLeavesATicketSharedWithHim()
        {
            Arrancar();
            // The share is made through the API after Arrancar, so the friend finds the ticket
            // already in his list when he signs in through the UI.
            await Compartir(5002, "ana@example.com", "Ana12345", 1002, "luis@example.com", "Luis12345");

            Entrar("luis@example.com", "Luis12345");
            Enviar("tap #tab_mis_boletos");
            Assert.Contains("#textCompartir TextView \"ABANDONAR\"", AbrirBoleto("LA PRIMITIVA"));
            Assert.Contains("Has abandonado la jugada correctamente", Enviar("tap ABANDONAR", "dialog Aceptar", "screen"));
            // After leaving the ticket and refreshing, LA PRIMITIVA must be gone from the friend's
            // list.
            Assert.DoesNotContain("LA PRIMITIVA", Enviar("back", "refresh #refresher", "screen"));
        }

        [Fact]
        public async Task TheEuromillonesRepeatButtonNeitherSharesNorLeaves()
        {
            Arrancar();
            await Compartir(5009, "marta@example.com", "Marta12345", 1001, "ana@example.com", "Ana12345");

            // The owner's ticket shares from its own button only.
            Entrar("marta@example.com", "Marta12345");
            Enviar("tap #tab_mis_boletos");
            AbrirBoleto("EUROMILLONES");
            // The repeat button must not start a share: no leaving-the-app note appears, and the
            // repeat screen opens instead.
            Assert.DoesNotContain("leaving the app", Enviar("tap #itemRepetirBoton"));
            Assert.Contains("\"Repetir jugada\"", Pantalla());
            Assert.Contains("android.intent.action.SEND", Enviar("back", "tap #ll_compartir"));
            // The friend's ticket is left from its own button only.
            Enviar("back", "menu menu_seguridad", "tap Cerrar sesión");
            Entrar();
            Enviar("item #listViewBoletos " + Fila(Enviar("tap #tab_mis_boletos", "screen"), "06 13 27 41 48").Indice, "dialog Entendido");
            Assert.Contains("\"Repetir jugada\"", Enviar("tap #itemRepetirBoton", "screen"));
            // Coming back from repeating must not offer to leave the ticket; only #ll_compartir,
            // on the next line, does that for a friend's ticket.
            Assert.DoesNotContain("Abandonar jugada", Enviar("back", "screen"));
            Assert.Contains("Abandonar jugada", Enviar("tap #ll_compartir", "screen"));
        }

        [Fact]
        public void TheDetailOpensTheDrawsResultsAndRepeats()
        {
            MisBoletos();
            AbrirBoleto("BONOLOTO");
            // Ver escrutinio opens the Bonoloto results screen; back returns to the detail, where
            // REPETIR opens the repeat screen.
            Assert.StartsWith("ResultsBonoloto", Enviar("tap Ver escrutinio", "screen"));
            Assert.Contains("\"Repetir jugada\"", Enviar("back", "tap REPETIR", "screen"));
        }

        [Fact]
        public void AScannedTicketIsListedUnderScannedAndOpensItsDetail()
        {
            MisBoletos();
            AbrirBoleto("BONOLOTO");
            var codigo = Codigo();
            // Codigo leaves the Original screen open, so "back" first returns from it before the
            // scan menu is used.
            Enviar("back", "menu menu_escanear", "scan " + codigo);
            var escaneadas = Enviar("tap Escaneadas", "screen");
            Assert.Contains("#NameSorteo TextView \"BONOLOTO\"", escaneadas);
            Assert.Contains("#TextAprobadoPendiente TextView \"Sorteada\"", escaneadas);
            // The new scan is the only one, so it is row 0 of the Escaneadas list.
            var detalle = Enviar("item #listViewBoletos 0", "screen");
            Assert.Contains("\"Jugada escaneada\"", detalle);
            Assert.Contains("#juegoTitulo TextView \"Bonoloto\"", detalle);
        }

        [Fact]
        public void ScanningAnOpenDrawOrAnUnknownCodeIsToldInADialog()
        {
            MisBoletos();
            AbrirBoleto("LA PRIMITIVA");
            var codigo = Codigo();
            // The open draw's barcode gives a "not yet drawn" dialog; after Aceptar, the code 999
            // matches no ticket and gives the failure dialog.
            Assert.Contains("\"Aún no se ha realizado el sorteo.\"", Enviar("back", "menu menu_escanear", "scan " + codigo, "screen"));
            Assert.Contains("\"Algo ha fallado y no hemos podido procesar la imagen.\"",
                Enviar("dialog Aceptar", "back", "menu menu_escanear", "scan 999", "screen"));
            // Exactly one stored scan must remain after both attempts, so the two scans do not
            // both add a row.
            Assert.Single(Constants.bdLocal.ObtenerJugadas());
        }

        [Fact]
        public void ScannedTicketsOfAPastDrawScannedBeforeItAreCheckedAgain()
        {
            MisBoletos();
            AbrirBoleto("BONOLOTO");
            Enviar("back", "menu menu_escanear", "scan " + Codigo());
            // As it was stored when scanned before its draw: not drawn, no winning numbers yet.
            var jugada = (JugadaEscaneada)Constants.bdLocal.ObtenerJugadas().Single();
            jugada.estado = 1;
            jugada.boleto.CombinacionGanadora = "";
            Constants.bdLocal.BorrarJugadas();
            Constants.bdLocal.AgregarJugada(jugada);

            var escaneadas = Enviar("tap Escaneadas", "screen");
            // Opening Escaneadas has to check the scan again: six two-digit numbers plus an R
            // digit are shown, and the stored estado is no longer 1.
            Assert.Matches("#TxtNumbers TextView \"\\d\\d \\d\\d \\d\\d \\d\\d \\d\\d \\d\\d R:\\d\"", escaneadas);
            Assert.NotEqual(1, ((JugadaEscaneada)Constants.bdLocal.ObtenerJugadas().Single()).estado);
        }
    }
}
