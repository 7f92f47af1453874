/*
 * Feeds captured answers of the prize endpoint through JSON deserialisation into game-specific
 * plays and ConvertirJugadaEscaneada, then checks the resulting scanned ticket: prize, winning
 * combination text, bets, date, price and the Millón code. The cases that depend on culture run
 * both under es-ES and under an empty culture name, so decimal strings like "2.50" must parse the
 * same way in both.
 */
using CalnoNex.Models;
using CalnoNex.Models.ScannerModels.JugadasEscaneadas;
using Newtonsoft.Json;
using Xunit;

namespace SelviRel.Tests
{
    // Answers of GET qr/premio, turned into scanned tickets the way JuegosService does.
    public class CoreScannerTests
    {
        /// <summary>
        /// In the Bonoloto answer, premio arrives as the string "2.50", estado 1 yields Premiado,
        /// and the draw's reintegro sits in valores_auxiliares.
        /// </summary>
        const string Bonoloto = @"{""juego_id"":1,""premio"":""2.50"",""estado"":1,""mensaje"":""Premiado"",
            ""jugada"":{""sorteos"":[{""id"":101,""numeros"":[""3"",""17"",""20"",""31"",""40"",""45""],""valores_auxiliares"":{""reintegro"":""5""}}],
            ""juego"":{""id"":1,""nombre"":""Bonoloto""},""reintegro"":""5"",
            ""apuestas"":[{""numeros"":[""3"",""17"",""20"",""31"",""40"",""45""],""valores_auxiliares"":{}}]},
            ""boleto"":{""juego"":{""id"":1,""nombre"":""Bonoloto""},""fecha"":""2024-01-05"",""apuestas"":[{""numeros"":[""3""]}],""precio"":0.5}}";

        /// <summary>
        /// In the Quiniela answer, juego.precio "75" is cents per bet, so its two bets give a 1.50
        /// ticket price.
        /// </summary>
        const string Quiniela = @"{""juego_id"":11,""premio"":""1.50"",""estado"":0,""mensaje"":"""",
            ""jugada"":{""sorteos"":[{""id"":7,""numeros"":[""1"",""X"",""2""]}],""juego"":{""id"":11,""precio"":""75""},""pleno_15"":[""1"",""2""],
            ""apuestas"":[{""numeros"":[""1"",""X"",""2""],""valores_auxiliares"":{}},{""numeros"":[""1"",""1"",""1""],""valores_auxiliares"":{}}]},
            ""boleto"":{""juego"":{""id"":11},""fecha"":""2024-01-07""}}";

        /// <summary>
        /// In the Euromillones answer, the stars come from the draw's estrella-1 and estrella-2
        /// fields, and the Millón code from the ticket's valores_auxiliares.
        /// </summary>
        const string Euromillones = @"{""juego_id"":3,""premio"":""1234.56"",""estado"":1,""mensaje"":"""",
            ""jugada"":{""sorteos"":[{""id"":9,""numeros"":[""3"",""14"",""27"",""33"",""45""],""valores_auxiliares"":{""estrella-1"":""2"",""estrella-2"":""11""}}],
            ""juego"":{""nombre"":""Euromillones""},""apuestas"":[{""numeros"":[""3"",""14"",""27"",""33"",""45""],""estrellas"":[""2"",""11""]}]},
            ""boleto"":{""juego"":{""id"":3},""fecha"":""2024-01-05"",""apuestas"":[{""numeros"":[],""estrellas"":[""2"",""11""]}],
            ""valores_auxiliares"":{""millon"":{""numeros"":""ABC12345"",""id"":1,""fecha"":""2024-01-05""}},""precio"":2.5}}";

        [Theory]
        [InlineData("es-ES")]
        [InlineData("")]
        public void PrizeAnswerBecomesScannedTicket(string cultura)
        {
            Cultura.En(cultura, () =>
            {
                JugadaEscaneada j = JsonConvert.DeserializeObject<JugadaBonoloto>(Bonoloto).ConvertirJugadaEscaneada();
                Assert.Equal(2.5, j.premio);
                Assert.True(j.boleto.Premiado);
                // Numbers are zero-padded to two digits, and the reintegro is appended as R:.
                Assert.Equal("03 17 20 31 40 45 R:5", j.boleto.CombinacionGanadora);
                Assert.Equal("03", j.boleto.Apuestas[0].numeros[0]);
                Assert.Equal("5", j.boleto.Apuestas[0].valores_auxiliares.reintegro);
                // The ticket date and price are taken from boleto, not from jugada.
                Assert.Equal("2024-01-05", j.boleto.FechaSorteo);
                Assert.Equal(0.5, j.boleto.Precio);
            });
        }

        [Fact]
        public void QuinielaPriceIsCentsPerBet()
        {
            Cultura.En("", () =>
            {
                JugadaEscaneada j = JsonConvert.DeserializeObject<JugadaQuiniela>(Quiniela).ConvertirJugadaEscaneada();
                Assert.Equal(1.5, j.boleto.Precio);
                // Quiniela signs are joined with hyphens and get no padding.
                Assert.Equal("1-X-2", j.boleto.CombinacionGanadora);
                Assert.Equal(1.5, j.premio);
            });
        }

        [Theory]
        [InlineData("es-ES")]
        [InlineData("")]
        public void EuromillonesTicketShowsStarsAndPrize(string cultura)
        {
            Cultura.En(cultura, () =>
            {
                JugadaEscaneada j = JsonConvert.DeserializeObject<JugadaEuromillones>(Euromillones).ConvertirJugadaEscaneada();
                Assert.Equal(1234.56, j.premio);
                // Each star follows a ★ and is padded to two digits, like the main numbers.
                Assert.Equal("03 14 27 33 45 ★02★11", j.boleto.CombinacionGanadora);
                Assert.Equal("ABC12345", j.boleto.millon.numero);
            });
        }
    }
}
