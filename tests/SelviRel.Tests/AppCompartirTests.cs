/*
 * Tests sharing from the app: inviting, resending to and expelling friends from a ticket, the
 * public switch, WhatsApp and other apps, accepting or leaving a shared play from a push, and
 * sending the ambassador code to contacts. Steps go through Enviar as commands, and results are
 * checked both in the returned screen text and, through the UsuarioService field, directly in the
 * service layer. Consola captures what the app writes while a step runs, which is how the tests
 * obtain the pushes and messages sent to other users and replay them.
 */
using System.IO;
using System.Text.RegularExpressions;
using RalsaRex;
using RalsaRex.Services;
using Xunit;

namespace SelviRel.Tests
{
    public class AppCompartirTests : AppPrueba
    {
        /// <summary>
        /// Reads invitations and tickets directly, so tests can check state the screens don't show.
        /// </summary>
        readonly UsuarioService usuarios = new UsuarioService();

        /// <summary>From the main screen: the ticket's detail (from My tickets), then its menu's "Compartir con amigos".</summary>
        string AbrirCompartirPrevio(string juego)
        {
            Enviar("tap #tab_mis_boletos");
            AbrirBoleto(juego);
            return Enviar("menu action_compartir", "screen");
        }

        [Fact]
        public void TheOwnerInvitesAFriendThenResendsAndExpelsIt()
        {
            Arrancar();
            Entrar();
            Assert.Contains("#sw_private Switch [x]", AbrirCompartirPrevio("LA PRIMITIVA"));
            // Typing "lu" filters the friend list by name, so only the matching friend is listed.
            var amigos = Enviar("tap Añadir amigo", "type #editText_buscar lu", "screen");
            Assert.Contains("Luis Martín Sanz", amigos);
            Assert.DoesNotContain("Marta", amigos);
            var previo = Enviar("check #itemSwitchInvitado", "tap Invitar", "screen");
            Assert.StartsWith("CompartirPrevio", previo);
            Assert.Contains("#txtDescripcion TextView \"Pendiente de aceptar\"", previo);
            Assert.Contains("¡Invitaciones enviadas!", previo);
            // Item 1 of #listView is the invited friend; its dialog offers both resend and expel.
            Assert.Contains("Invitación reenviada correctamente", Enviar("item #listView 1", "dialog Reenviar invitación", "screen"));
            var expulsado = Enviar("item #listView 1", "dialog Expulsar", "screen");
            Assert.Contains("Invitación eliminada correctamente", expulsado);
            Assert.DoesNotContain("Luis", expulsado);
            // No invitation is left on ticket 5002, the Primitiva ticket named in the push test
            // below.
            Assert.Empty(usuarios.ObtenerInvitaciones(5002, 10, 0).Result);
        }

        [Fact]
        public void ThePublicSwitchWhatsAppAndOtherAppsAndAClosedDraw()
        {
            Arrancar();
            Entrar();
            AbrirCompartirPrevio("BONOLOTO");
            // Toggling #sw_private is saved at once: the service reads Publica 0 for the Bonoloto
            // ticket, 5001.
            Enviar("check #sw_private");
            Assert.Equal(0, usuarios.ObtenerBoletoPorID("5001", false, false).Result.Publica);
            Assert.Contains("package=com.whatsapp android.intent.extra.TEXT=Tu amigo Ana quiere compartir su jugada de Bonoloto",
                Enviar("tap Añadir amigo", "tap WhatsApp"));
            // Más hands the same text to a generic SEND intent, and Enviar returns that intent
            // line instead of a screen.
            Assert.StartsWith("leaving the app: android.intent.action.SEND type=text/plain android.intent.extra.TEXT=Tu amigo Ana", Enviar("tap Más"));
            // The draw has been held: no friend can join any more, and the screen stays.
            var cerrada = Enviar("tap Recientes", "check #itemSwitchInvitado", "tap Invitar", "screen");
            Assert.StartsWith("CompartirAmigos", cerrada);
            Assert.Contains("¡Ups! Ha ocurrido un error", cerrada);
        }

        [Fact]
        public void TheInvitedFriendsPushOpensTheDetailToAcceptOrReject()
        {
            Arrancar();
            Entrar();
            AbrirCompartirPrevio("LA PRIMITIVA");
            // Two friends are invited in one step, and Consola returns all the console output of
            // that step, with one push line per friend.
            var enviados = Consola(() => Enviar("tap Añadir amigo", "check #itemSwitchInvitado", "check #itemSwitchInvitado[1]", "tap Invitar"));
            // The regex takes the line after "[push a <email>]", and its group is a "push …"
            // command ready for Enviar; Regex.Escape keeps the dots of the address literal, and .*
            // stops at the end of that line.
            string Push(string email) => Regex.Match(enviados, @"\[push a " + Regex.Escape(email) + @"\]\n(push .*)").Groups[1].Value;

            // Two backs leave the sharing screens before signing out, so the first friend can sign
            // in.
            Assert.StartsWith("Home", Enviar("back", "back", "menu menu_seguridad", "tap Cerrar sesión", "screen"));
            Entrar("luis@example.com", "Luis12345");
            var detalle = Enviar(Push("luis@example.com"), "screen");
            Assert.StartsWith("MultiDetail", detalle);
            Assert.Contains("\"Jugada #5002\"", detalle);
            Assert.Contains("¿Quieres aceptar la jugada compartida?", detalle);
            Assert.Contains("Invitación aceptada", Enviar("dialog Aceptar", "screen"));
            // After accepting, the ticket shows an ABANDONAR button in My tickets; abandoning and
            // refreshing removes the play from the list.
            Assert.Contains("\"ABANDONAR\"", Enviar("dialog Entendido", "back", "tap #tab_mis_boletos", "screen"));
            Assert.Contains("Has abandonado la jugada", Enviar("tap ABANDONAR", "dialog Aceptar", "screen"));
            Assert.DoesNotContain("LA PRIMITIVA", Enviar("refresh #refresher", "screen"));

            Assert.StartsWith("Home", Enviar("menu menu_seguridad", "tap Cerrar sesión", "screen"));
            Entrar("marta@example.com", "Marta12345");
            // The second friend rejects from the same kind of push and is left on the main screen.
            Assert.StartsWith("MainActivity", Enviar(Push("marta@example.com"), "dialog Rechazar", "screen"));
            Assert.Equal(0, usuarios.ObtenerBoletoPorID("5002", false, false).Result.Id);
        }

        [Fact]
        public void TheAmbassadorCodeFromMyDataIsSharedAndSentToThePickedContacts()
        {
            Arrancar();
            Entrar();
            // The file in Datos is the contact list the app reads: one contact with only a phone,
            // one with only an e-mail and one with both.
            File.WriteAllText(Path.Combine(Datos, "contacts.json"), "[{\"name\":\"Zoe Díaz\",\"phones\":[\"600999000\"],\"emails\":[]},"
                + "{\"name\":\"Bruno\",\"phones\":[],\"emails\":[\"b@x.es\"]},{\"name\":\"Ana\",\"phones\":[\"600111222\"],\"emails\":[\"a@x.es\"]}]");
            Assert.Contains("#textViewCodeEmbajador TextView \"ANA1001\"", Enviar("menu menu_mis_datos", "tap Invitar amigos", "screen"));
            Assert.Contains("canjea el código ANA1001 en promociones", Enviar("tap Compartir código"));
            // The first taps only ask for the contacts permissions (read, then write); the next one opens the list.
            Assert.StartsWith("CodigoEmbajadorActivity", Enviar("tap Invitar contactos", "screen"));
            var contactos = Enviar("tap Invitar contactos", "tap Invitar contactos", "screen");
            Assert.StartsWith("ContactsActivity", contactos);
            // Contacts are listed by name, and the one with only an e-mail is left out.
            Assert.True(contactos.IndexOf("\"Ana\"") < contactos.IndexOf("\"Zoe Díaz\""));
            Assert.DoesNotContain("Bruno", contactos);
            string vuelta = null;
            // Consola returns console text rather than the screen, so the screen is kept in vuelta
            // from inside the lambda.
            var enviados = Consola(() => vuelta = Enviar("check #MarcadoRow", "check #MarcadoRow[1]", "tap Aceptar", "screen"));
            Assert.StartsWith("CodigoEmbajadorActivity", vuelta);
            Assert.Contains("Códigos compartidos con tus amigos.", vuelta);
            // The contact with both gets one message to its phone and e-mail, and the one with
            // only a phone gets it there.
            Assert.Contains("[Intercom a 600111222 / a@x.es] Ana te invita: canjea el código ANA1001", enviados);
            Assert.Contains("[Intercom a 600999000] Ana te invita: canjea el código ANA1001", enviados);
        }

        [Fact]
        public void APushWithAUrlOpensItsPageOnceAndTheAmbassadorMessageOpensTheCode()
        {
            Arrancar();
            Entrar();
            // The push payload is JSON whose url points at the test server; it opens a web view
            // titled with titulo.
            var pagina = Enviar("push {\"url\":\"" + Url + "compartida/0000\",\"titulo\":\"Novedades\"}", "screen");
            Assert.StartsWith("WebViewGenerica", pagina);
            Assert.Contains("\"Novedades\"", pagina);
            Assert.StartsWith("MainActivity", Enviar("back", "screen"));
            // After back, Constants.additionalData is null, so the push data is not kept to open
            // the page again.
            Assert.Null(Constants.additionalData);
            // An in-app ambassador message opens a copy screen for the code, and its close icon
            // returns to the main screen.
            var codigo = Enviar("inapp ambassador", "screen");
            Assert.StartsWith("CodigoEmbajadorCopia", codigo);
            Assert.Contains("\"ANA1001\"", codigo);
            Assert.Contains("canjea el código ANA1001", Enviar("tap Compartir código"));
            Assert.StartsWith("MainActivity", Enviar("tap #imageViewIcEliminar", "screen"));
        }
    }
}
