using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalnoNex.BDLocal;
using CalnoNex.Models;
using RalsaRex;
using RalsaRex.Services;
using Xunit;

namespace SelviRel.Tests
{
    [Collection("Api")]
    public class ApiCompartirTests : ApiPrueba
    {
        readonly UsuarioService usuarios = new UsuarioService();

        [Fact]
        public async Task AFriendAcceptsASharedTicketAndLeavesIt()
        {
            await Entrar("ana@example.com", "Ana12345");
            var amigos = await usuarios.ObtenerAmigos();
            Assert.Equal(2, amigos.Count);
            // Only friend 1002 is marked Invitado, so the share should give exactly one invitation
            // for that friend, which Single below relies on.
            amigos.Single(a => a.ClienteId == 1002).Invitado = true;
            Assert.True(await usuarios.CompartirConAmigos(5002, amigos));
            var invitacion = (await usuarios.ObtenerInvitaciones(5002, 10, 0)).Single(i => i.InvitadoId == 1002);
            Assert.Equal(1002, invitacion.InvitadoId);

            // From here the calls act as Luis, the invited friend, using the invitation id that
            // was read while Ana was signed in.
            await Entrar("luis@example.com", "Luis12345");
            Assert.True(await usuarios.AceptarInvitacionJugada(invitacion.Id.ToString(), true));
            // Once accepted, ticket 5002 appears in Luis's list with the ABANDONAR label; after
            // EliminarInvitacionJugada it leaves his list.
            Assert.Equal("ABANDONAR", (await usuarios.ObtenerBoletos()).Single(b => b.Id == 5002).TxtCompartir);
            Assert.True(await usuarios.EliminarInvitacionJugada(invitacion.Id));
            Assert.DoesNotContain(await usuarios.ObtenerBoletos(), b => b.Id == 5002);
        }

        [Fact]
        public async Task SubscribesToATicketAndCancels()
        {
            await Entrar("ana@example.com", "Ana12345");
            Assert.True(await usuarios.AbonarseJugada(5002));
            // The ticket is fetched again after subscribing because the cancel call needs the Id
            // of its Abono.
            var boleto = await usuarios.ObtenerBoletoPorID("5002", false, false);
            Assert.Equal("CANCELAR", boleto.TxtAbonarse);
            Assert.True(await usuarios.DesabonarseJugada(boleto.Abono.Id));
            Assert.Equal("ABONARSE", (await usuarios.ObtenerBoletoPorID("5002", false, false)).TxtAbonarse);
        }

        [Fact]
        public async Task SearchesTheStockByNumber()
        {
            await Entrar("ana@example.com", "Ana12345");
            var fecha = (await new JuegosService().ObtenerJuegos(7)).First().fecha;
            // Number 12345 is in stock with 10 units, the same figure TheLotteryStockOfTheNextDraw
            // expects as "Quedan 10"; for 99999 either of two answers is accepted.
            var propio = await usuarios.CheckStock("12345", fecha);
            Assert.Equal("numeros", propio.Contenido);
            Assert.Equal(10, propio.Resultado.Single().Cantidad);
            var ajeno = await usuarios.CheckStock("99999", fecha);
            Assert.True(ajeno.Contenido == "administraciones" || ajeno.Tipo == "stock_local_aleatorios");
        }

        [Fact]
        public async Task ScansTheBarcodeOfATicketSoldHere()
        {
            await Entrar("ana@example.com", "Ana12345");
            // A DAO on a random temporary file gives the scan an empty local database of its own.
            Constants.bdLocal = new DAO(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db3"));
            var juegos = new JuegosService();
            var resguardo = await juegos.ObtenerResguardo(5001);
            // The barcode is the file name of the resguardo path, without its extension.
            var codigo = Path.GetFileNameWithoutExtension(resguardo);
            var escaneada = (JugadaEscaneada)await juegos.ScanTicket(codigo);
            var boleto = await usuarios.ObtenerBoletoPorID("5001", false, false);
            Assert.Equal(codigo, escaneada.barcode);
            Assert.Equal(1, escaneada.boleto.JuegoId);
            // The scanned prize must match the ticket's PremioImpuestos to two decimals; an
            // unknown code such as 123 comes back with estado -1.
            Assert.Equal(boleto.simulaciones.PremioImpuestos, escaneada.premio, 2);
            Assert.Equal(-1, ((JugadaEscaneada)await juegos.ScanTicket("123")).estado);
        }
    }
}
