/*
 * Tests of the results detail screen for each game: each opens the game's latest draw on the
 * results tab, compares the detail screen's numbers with those printed in that row, and checks its
 * prize category labels. Abrir keeps the row's text in the fila field, which NumerosDeLaFila and
 * the row assertions read, so in each test Abrir must run before them. The Niño and Quiniela tests
 * run only when the server's calendar holds a result for those games in the last two weeks. The
 * last test stops the server between choosing a row and opening it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SelviRel.Tests
{
    public class AppResultadosTests : AppPrueba
    {
        /// <summary>
        /// Lines of the row last opened by Abrir; empty until Abrir runs.
        /// </summary>
        string fila;

        /// <summary>Signs in, opens the results tab's latest draw of the game and returns its results screen.</summary>
        string Abrir(string juego)
        {
            Arrancar();
            Entrar();
            // Matching the #textViewSorteoResult line picks the row by its game name alone, not by
            // other text that mentions it.
            var (indice, texto) = Fila(Enviar("tap Resultados", "screen"), "#textViewSorteoResult TextView \"" + juego + "\"");
            fila = texto;
            return Enviar("item #listViewResults " + indice, "screen");
        }

        /// <summary>
        /// The row's winning numbers as one trimmed, space-separated string, to compare with what
        /// Numeros gathers from the screen.
        /// </summary>
        string NumerosDeLaFila() => Regex.Match(fila, "#textViewNumeroPremiado TextView \"([^\"]+)\"").Groups[1].Value.Trim();

        /// <summary>
        /// The category labels in screen order, for exact comparison with the expected list.
        /// </summary>
        static string[] Categorias(string pantalla) =>
            Regex.Matches(pantalla, "#textViewAciertos TextView \"([^\"]+)\"").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// ids is a regex alternation of view ids; the values are joined with spaces in screen
        /// order, the same layout the row prints.
        /// </summary>
        static string Numeros(string pantalla, string ids) =>
            string.Join(" ", Regex.Matches(pantalla, "#(?:" + ids + ") TextView \"([^\"]+)\"").Select(m => m.Groups[1].Value));

        [Fact]
        public void BonolotoShowsTheWinningCombinationAndItsSixCategories()
        {
            var pantalla = Abrir("BONOLOTO");
            Assert.StartsWith("ResultsBonoloto", pantalla);
            Assert.Equal(NumerosDeLaFila(), Numeros(pantalla, "resultados_splcombinacion\\d"));
            // The row prints the reintegro as "R: n", and the screen's reintegro cell must hold
            // that n.
            Assert.Contains("\"R: " + Numeros(pantalla, "resultados_splcombinacionreintegro"), fila);
            Assert.Equal(new[] { "1ª (6 Aciertos)", "2ª (5 aciertos + C)", "3ª (5 aciertos)", "4ª (4 aciertos)", "5ª (3 aciertos)", "Reintegro" },
                Categorias(pantalla));
            // The screen's last line is the Reintegro prize, 0,50€.
            Assert.EndsWith("#textViewEscrutinioPremio TextView \"0,50€\"", pantalla.TrimEnd());
        }

        [Fact]
        public void PrimitivaShowsTheJokerAndItsCategoriesFromTheSpecialOne()
        {
            var pantalla = Abrir("LA PRIMITIVA");
            Assert.StartsWith("ResultsPrimitiva", pantalla);
            // The row's "Joker: " text must carry the number from the screen's splcombinacionj
            // cells.
            Assert.Contains("Joker: " + Numeros(pantalla, "resultados_splcombinacionj"), fila);
            Assert.Equal(new[] { "Especial (6 aciertos + R)", "1ª (6 aciertos)", "2ª (5 aciertos + C)", "3ª (5 aciertos)", "4ª (4 aciertos)", "5ª (3 aciertos)", "Reintegro" },
                Categorias(pantalla));
        }

        [Fact]
        public void EuromillonesShowsNumbersStarsElMillonAndThirteenCategories()
        {
            var pantalla = Abrir("EUROMILLONES");
            Assert.StartsWith("ResultsEuromillones", pantalla);
            Assert.Equal(NumerosDeLaFila(), Numeros(pantalla, "resu_euro_cifra_\\da"));
            // The row writes the stars as "★ a ★ b"; Result rebuilds "a b" to compare with the
            // screen's star cells.
            Assert.Equal(Regex.Match(fila, "★ (\\d+) ★ (\\d+)").Result("$1 $2"), Numeros(pantalla, "resu_euro_cifra_\\db"));
            // The El Millón code must be three capital letters then five digits.
            Assert.Matches("#resu_euro_8 TextView \"[A-Z]{3}\\d{5}\"", pantalla);
            var categorias = Categorias(pantalla);
            Assert.Equal(13, categorias.Length);
            Assert.Equal("1ª (5 aciertos + 2)", categorias[0]);
            Assert.Equal("13ª (2 aciertos + 0)", categorias[12]);
        }

        [Fact]
        public void ElGordoShowsTheClaveAndItsNineCategories()
        {
            var pantalla = Abrir("EL GORDO DE LA PRIMITIVA");
            Assert.StartsWith("ResultsElGordo", pantalla);
            Assert.Equal(NumerosDeLaFila(), Numeros(pantalla, "resu_gordo_cifra_\\da"));
            Assert.Matches("#resu_gordo_cifra_clave TextView \"\\d\"", pantalla);
            var categorias = Categorias(pantalla);
            // Only the two top categories and the last one are fixed here; the ones between are
            // not checked.
            Assert.Equal(new[] { "1ª (5 aciertos + 1)", "2ª (5 aciertos)" }, categorias.Take(2));
            Assert.Equal("Reintegro", categorias.Last());
            Assert.EndsWith("#textViewEscrutinioPremio TextView \"1,50€\"", pantalla.TrimEnd());
        }

        [Fact]
        public void LoteriaNacionalShowsThePrizesRefundsAndEndings()
        {
            var pantalla = Abrir("LOTERÍA NACIONAL");
            Assert.StartsWith("ResultsLoteriaNacional", pantalla);
            // The row prints the first and second prizes as two five-digit numbers with two spaces
            // between them.
            var premios = Regex.Match(fila, "1º (\\d{5})  2º (\\d{5})");
            Assert.Contains("#resu_lot_2 TextView \"" + premios.Groups[1].Value + "\"", pantalla);
            Assert.Contains("#resu_lot_3 TextView \"" + premios.Groups[2].Value + "\"", pantalla);
            Assert.Matches("#resu_lot_2a TextView \"\\d+ € a la serie\"", pantalla);
            // The last digit of the first prize must be among the refund endings of resu_lot_5.
            Assert.Contains(premios.Groups[1].Value.Last(), Numeros(pantalla, "resu_lot_5"));
            // Two four-digit endings, each followed by spaces.
            Assert.Matches("#resu_lot_6 TextView \"(\\d{4} +){2}\"", pantalla);
            Assert.Matches("#resu_lot_8a TextView \"\\d+€\"", pantalla);
        }

        /// <summary>
        /// Game 8 is skipped unless the server's calendar has one of its results from the last 14
        /// days.
        /// </summary>
        [FactConSorteo(8, Necesidad.Resultado)]
        public void ElNinyoOpensTheLotteryResultsScreen()
        {
            var pantalla = Abrir("SORTEO DEL NIÑO");
            Assert.StartsWith("ResultsLoteriaNacional", pantalla);
            // The title's year is taken from today, so it matches only a result of the current
            // year.
            Assert.Contains("\"Sorteo 6 de Enero de " + DateTime.Today.Year + "\"", pantalla);
        }

        [FactConSorteo(11, Necesidad.Resultado)]
        public void QuinielaShowsTheFifteenMatchesAndItsCategories()
        {
            var pantalla = Abrir("LA QUINIELA");
            Assert.StartsWith("ResultsQuiniela", pantalla);
            // Nine lines of one list and six of another make the fifteen matches, each printed as
            // "home - away".
            Assert.Equal(9, Regex.Matches(pantalla, "#res_resultados_partido\\d TextView \"\\S.* - \\S").Count);
            Assert.Equal(6, Regex.Matches(pantalla, "#res_resultados_quiniela_partido\\d TextView \"\\S.* - \\S").Count);
            // The pleno al 15 cell holds 0, 1, 2 or M.
            Assert.Matches("#resultados_pleno15_1 TextView \"[012M]\"", pantalla);
            Assert.Equal(new[] { "Pleno al 15", "1ª (14 aciertos)", "2ª (13 aciertos)", "3ª (12 aciertos)", "4ª (11 aciertos)", "5ª (10 aciertos)" },
                Categorias(pantalla));
        }

        [Fact]
        public void ABonolotoDrawThatDoesNotComeClosesItsScreen()
        {
            Arrancar();
            Entrar();
            var (indice, _) = Fila(Enviar("tap Resultados", "screen"), "\"BONOLOTO\"");
            // Stopping the server after the row is chosen makes the draw's request go unanswered,
            // so its screen closes back to MainActivity.
            global::Api.ApiServer.Stop(Url);
            Assert.StartsWith("MainActivity", Enviar("item #listViewResults " + indice, "screen"));
        }
    }
}
