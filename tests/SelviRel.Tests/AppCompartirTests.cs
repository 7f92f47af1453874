using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Host;
using Plugin.CurrentActivity;
using RalsaRex;
using RalsaRex.Services;
using RalsaRex.Utils;
using SelviRel.Activities;
using SelviRel.Activities.Detail;
using Xunit;

namespace SelviRel.Tests
{
    public class AppCompartirTests : AppPrueba
    {
        readonly UsuarioService usuarios = new UsuarioService();

        // Nothing in the app starts CompartirPrevio, nor hands an invitation id to MultiDetail: the device command
        // "abrir" does what that missing launcher would, from the screen in front.
        void Abrir(Type pantalla, params (string, object)[] extras)
        {
            AndroidHost.Commands["abrir"] = _ =>
            {
                var actividad = CrossCurrentActivity.Current.Activity;
                var intent = new Intent(actividad, pantalla);
                foreach (var (clave, valor) in extras)
                {
                    if (valor is int n) intent.PutExtra(clave, n);
                    else intent.PutExtra(clave, (string)valor);
                }
                actividad.StartActivity(intent);
                return null;
            };
            Enviar("abrir");
        }

        void AbrirCompartirPrevio(string id)
        {
            Abrir(typeof(CompartirPrevio), ("jugada", JSON.SerializeJSON(usuarios.ObtenerBoletoPorID(id, false, false).Result)));
        }

        [Fact]
        public void TheOwnerInvitesAFriendThenResendsAndExpelsIt()
        {
            Arrancar();
            Entrar();
            AbrirCompartirPrevio("5002");
            Assert.Contains("#sw_private Switch [x]", Pantalla());
            var amigos = Enviar("tap Añadir amigo", "type #editText_buscar lu", "screen");
            Assert.Contains("Luis Martín Sanz", amigos);
            Assert.DoesNotContain("Marta", amigos);
            var previo = Enviar("check #itemSwitchInvitado", "tap Invitar", "screen");
            Assert.StartsWith("CompartirPrevio", previo);
            Assert.Contains("#txtDescripcion TextView \"Pendiente de aceptar\"", previo);
            Assert.Contains("¡Invitaciones enviadas!", previo);
            Assert.Contains("Invitación reenviada correctamente", Enviar("item #listView 1", "dialog Reenviar invitación", "screen"));
            var expulsado = Enviar("item #listView 1", "dialog Expulsar", "screen");
            Assert.Contains("Invitación eliminada correctamente", expulsado);
            Assert.DoesNotContain("Luis", expulsado);
            Assert.Empty(usuarios.ObtenerInvitaciones(5002, 10, 0).Result);
        }

        [Fact]
        public void ThePublicSwitchWhatsAppAndOtherAppsAndAClosedDraw()
        {
            Arrancar();
            Entrar();
            AbrirCompartirPrevio("5001");
            Enviar("check #sw_private");
            Assert.Equal(0, usuarios.ObtenerBoletoPorID("5001", false, false).Result.Publica);
            Assert.Contains("package=com.whatsapp android.intent.extra.TEXT=Tu amigo Ana quiere compartir su jugada de Bonoloto",
                Enviar("tap Añadir amigo", "tap WhatsApp"));
            Assert.StartsWith("leaving the app: android.intent.action.SEND type=text/plain android.intent.extra.TEXT=Tu amigo Ana", Enviar("tap Más"));
            // The draw has been held: no friend can join any more, and the screen stays.
            var cerrada = Enviar("tap Recientes", "check #itemSwitchInvitado", "tap Invitar", "screen");
            Assert.StartsWith("CompartirAmigos", cerrada);
            Assert.Contains("¡Ups! Ha ocurrido un error", cerrada);
        }

        [Fact]
        public void TheInvitedFriendAcceptsOrRejectsFromTheDetail()
        {
            Arrancar();
            Entrar();
            AbrirCompartirPrevio("5002");
            Enviar("tap Añadir amigo", "check #itemSwitchInvitado", "check #itemSwitchInvitado[1]", "tap Invitar", "back");
            var invitaciones = usuarios.ObtenerInvitaciones(5002, 10, 0).Result;
            Assert.Equal(3, invitaciones.Count);

            Assert.StartsWith("Home", Enviar("menu menu_seguridad", "tap Cerrar sesión", "screen"));
            Entrar("luis@example.com", "Luis12345");
            AbrirInvitacion(invitaciones.Single(i => i.InvitadoId == 1002).Id);
            Assert.Contains("¿Quieres aceptar la jugada compartida?", Pantalla());
            Assert.Contains("Invitación aceptada", Enviar("dialog Aceptar", "screen"));
            Assert.Contains(usuarios.ObtenerBoletos().Result, b => b.Id == 5002 && b.TxtCompartir == "ABANDONAR");

            Assert.StartsWith("Home", Enviar("dialog Entendido", "back", "menu menu_seguridad", "tap Cerrar sesión", "screen"));
            Entrar("marta@example.com", "Marta12345");
            AbrirInvitacion(invitaciones.Single(i => i.InvitadoId == 1003).Id);
            Assert.StartsWith("MainActivity", Enviar("dialog Rechazar", "screen"));
            Assert.Equal(0, usuarios.ObtenerBoletoPorID("5002", false, false).Result.Id);
        }

        void AbrirInvitacion(int invitacion)
        {
            var jugada = JSON.SerializeJSON(usuarios.ObtenerBoletoPorID("5002", false, false).Result);
            Abrir(typeof(MultiDetail), ("sorteoID", "5002"), ("jugada", jugada), ("juegoID", 4), ("invitacionID", invitacion.ToString()));
        }

        [Fact]
        public void TheAmbassadorCodeFromMyDataIsSharedAndContactsArePicked()
        {
            Arrancar();
            Entrar();
            File.WriteAllText(Path.Combine(Datos, "contacts.json"), "[{\"name\":\"Zoe Díaz\",\"phones\":[\"600999000\"],\"emails\":[]},"
                + "{\"name\":\"Bruno\",\"phones\":[],\"emails\":[\"b@x.es\"]},{\"name\":\"Ana\",\"phones\":[\"600111222\"],\"emails\":[\"a@x.es\"]}]");
            Assert.Contains("#textViewCodeEmbajador TextView \"ANA1001\"", Enviar("menu menu_mis_datos", "tap Invitar amigos", "screen"));
            Assert.Contains("canjea el código ANA1001 en promociones", Enviar("tap Compartir código"));
            // The first taps only ask for the contacts permissions (read, then write); the next one opens the list.
            Assert.StartsWith("CodigoEmbajadorActivity", Enviar("tap Invitar contactos", "screen"));
            var contactos = Enviar("tap Invitar contactos", "tap Invitar contactos", "screen");
            Assert.StartsWith("ContactsActivity", contactos);
            Assert.True(contactos.IndexOf("\"Ana\"") < contactos.IndexOf("\"Zoe Díaz\""));
            Assert.DoesNotContain("Bruno", contactos);
            var vuelta = Enviar("check #MarcadoRow", "tap Aceptar", "screen");
            Assert.StartsWith("CodigoEmbajadorActivity", vuelta);
            Assert.Contains("Códigos compartidos con tus amigos.", vuelta);
        }

        [Fact]
        public void APushKeepsItsDataAndTheAmbassadorMessageOpensTheCode()
        {
            Arrancar();
            Entrar();
            Enviar("push {\"jugada_id\":\"5002\",\"tipo\":\"invitacion\"}");
            Assert.Equal("5002", Constants.additionalData["jugada_id"]);
            var codigo = Enviar("inapp ambassador", "screen");
            Assert.StartsWith("CodigoEmbajadorCopia", codigo);
            Assert.Contains("\"ANA1001\"", codigo);
            Assert.Contains("canjea el código ANA1001", Enviar("tap Compartir código"));
            Assert.StartsWith("MainActivity", Enviar("tap #imageViewIcEliminar", "screen"));
        }
    }
}
