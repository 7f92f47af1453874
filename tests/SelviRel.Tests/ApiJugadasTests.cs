/*
 * Checks Ana's tickets, a ticket's prize check and her participations. The constructor signs her
 * in before each test and blocks with Wait, because a constructor cannot await. It runs after
 * ApiPrueba's constructor, so the server and URLs are already set.
 */
using System.Linq;
using System.Threading.Tasks;
using RalsaRex.Services;
using Xunit;

namespace SelviRel.Tests
{
    [Collection("Api")]
    public class ApiJugadasTests : ApiPrueba
    {
        readonly UsuarioService usuarios = new UsuarioService();

        public ApiJugadasTests()
        {
            Entrar("ana@example.com", "Ana12345").Wait();
        }

        [Fact]
        public async Task TheTicketsList()
        {
            var boletos = await usuarios.ObtenerBoletos();
            Assert.Equal(7, boletos.Count);
            Assert.Equal("03 17 20 31 40 45 R: 5", boletos.Single(b => b.Id == 5001).CombinacionGanadora);
        }

        [Fact]
        public async Task ATicketByIdOnlyForItsOwner()
        {
            var boleto = await usuarios.ObtenerBoletoPorID("5001", false, false);
            Assert.Equal(2, boleto.Apuestas.Count);
            // Ticket 5008 is not Ana's, and it comes back as an object with Id 0 rather than null.
            Assert.Equal(0, (await usuarios.ObtenerBoletoPorID("5008", false, false)).Id);
        }

        [Fact]
        public async Task ThePrizeCheckComparesEachBetWithTheDraw()
        {
            var boleto = await usuarios.ObtenerBoletoComprobadorAvanzado("5001");
            var sorteo = await new JuegosService().ObtenerSorteo(boleto.simulaciones.SorteoId.ToString());
            double total = 0;
            for (int i = 0; i < boleto.Apuestas.Count; i++)
            {
                // The ticket's numbers are zero-padded and the draw's are not, so "03" is trimmed
                // to "3" before it is matched.
                var aciertos = boleto.Apuestas[i].numeros.Select(n => n.TrimStart('0')).Intersect(sorteo.numeros).ToList();
                var comprobada = boleto.Comprobador.Apuestas[i];
                Assert.Equal(aciertos, comprobada.Acertados.Select(a => a.NumeroAcertado));
                // A bet with fewer than three hits must have no category.
                Assert.Equal(aciertos.Count < 3, comprobada.Categoria == null);
                total += double.Parse(comprobada.ImportePremio, System.Globalization.CultureInfo.InvariantCulture);
            }
            // The per-bet amounts leave out the reintegro, so 1 is added when the draw's reintegro
            // is 5, before the sum is compared with Premio to two decimals.
            if (sorteo.valores_auxiliares.reintegro == "5")
                total += 1;
            Assert.Equal(total, boleto.simulaciones.Premio, 2);
        }

        [Fact]
        public async Task Participations()
        {
            var participacion = (await usuarios.ObtenerParticipaciones()).Single();
            Assert.Equal(4, participacion.num_participaciones);
            Assert.Equal("Peña Euromillones", participacion.grupo.producto.nombre);
        }
    }
}
