/*
 * Checks the draw calendar, results, one draw's prize table, a Quiniela jornada and lottery stock
 * through JuegosService. The constructor signs Ana in before each test, so her Quiniela ticket can
 * be read from her list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RalsaRex;
using RalsaRex.Services;
using Xunit;

namespace SelviRel.Tests
{
    [Collection("Api")]
    public class ApiSorteosTests : ApiPrueba
    {
        readonly JuegosService juegos = new JuegosService();

        public ApiSorteosTests()
        {
            Entrar("ana@example.com", "Ana12345").Wait();
        }

        [Fact]
        public async Task TheWeeksDrawsFollowEachGamesCalendar()
        {
            var semana = await juegos.ObtenerJuegos(-1);
            // Assert.Subset takes the superset first, so each of games 1, 3, 4, 5 and 7 must have
            // a draw this week; other games may appear too.
            Assert.Subset(semana.Select(j => j.juego_id).ToHashSet(), new[] { 1, 3, 4, 5, 7 }.ToHashSet());
            var euromillones = await juegos.ObtenerJuegos(3);
            Assert.NotEmpty(euromillones);
            // Draws for game 3 fall only on Tuesdays and Fridays, from today on, while the results
            // below must be dated today or earlier.
            Assert.All(euromillones, j => Assert.Contains(DateTime.Parse(j.fecha).DayOfWeek, new[] { DayOfWeek.Tuesday, DayOfWeek.Friday }));
            Assert.All(euromillones, j => Assert.True(DateTime.Parse(j.fecha) >= DateTime.Today));
        }

        [Fact]
        public async Task ResultsListAndOneDrawsPrizeTable()
        {
            var resultados = await juegos.ObtenerListaResultados(false);
            Assert.All(resultados, r => Assert.True(DateTime.Parse(r.fecha) <= DateTime.Today));
            var bonoloto = resultados.First(r => r.juego_id == 1);
            Assert.Equal(6, bonoloto.numeros.Distinct().Count());
            // ObtenerListaResultados also fills Constants.resultadosElMillonList as a side effect.
            Assert.NotEmpty(Constants.resultadosElMillonList);
            var sorteo = await juegos.ObtenerSorteo(bonoloto.id.ToString());
            Assert.Equal(bonoloto.numeros, sorteo.numeros);
            Assert.Equal(6, sorteo.premios.Count);
            // premios[4] is the fifth prize category, which is expected to pay 4.00€.
            Assert.Equal("4.00€", sorteo.premios[4].ImporteString);
        }

        [Fact]
        public async Task AQuinielaJornadaHasFifteenMatches()
        {
            var boleto = (await new UsuarioService().ObtenerBoletos()).First(b => b.JuegoId == 11);
            var jornada = await juegos.ObtenerJornadaQuiniela(boleto.simulaciones.SorteoId.ToString());
            Assert.Equal(15, jornada.Partidos.Count);
            Assert.All(jornada.Partidos, p => Assert.Equal(2, p.Count));
            // The draw lists 16 numbers for the 15 matches, and each match holds two entries.
            Assert.Equal(16, (await juegos.ObtenerSorteo(boleto.simulaciones.SorteoId.ToString())).numeros.Count);
        }

        [Fact]
        public async Task TheLotteryStockOfTheNextDraw()
        {
            var nacional = (await juegos.ObtenerJuegos(7)).First();
            var stock = await juegos.ObtenerLoteriaNacional(nacional.fecha);
            Assert.Equal("Quedan 10", stock.Single(n => n.numero == "12345").disponible);
        }
    }
}
