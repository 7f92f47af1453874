/*
 * Checks the home-screen widget against the API's jackpot list: the largest jackpot must appear in
 * whole millions with its game name, and a widget tap must reopen the closed app on Home.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RalsaRex.Utils;
using Xunit;

namespace SelviRel.Tests
{
    public class AppWidgetTests : AppPrueba
    {
        [Fact]
        public async Task TheWidgetShowsTheBiggestJackpotInMillionsAndItsTapOpensTheApp()
        {
            Arrancar();
            var botes = JArray.Parse(await new HttpClient().GetStringAsync(Url + "v1/sorteos/botes"));
            var mayor = botes.OrderByDescending(b => (long)b["bote"]).First();
            var widget = Enviar("widget");
            // Integer division truncates, so a jackpot of 12,500,000 shows as "12".
            Assert.Contains("#bote \"" + (long)mayor["bote"] / 1000000 + "\"", widget);
            Assert.Contains("#nombreJuegoWidget \"" + JuegoUtils.ObtenerNombreSorteo((int)mayor["juego_id"], true).ToUpper() + "\"", widget);
            Assert.Contains("(no activity: the app is closed)", Enviar("back", "screen"));
            Assert.StartsWith("Home", Enviar("tapwidget", "screen"));
        }
    }
}
