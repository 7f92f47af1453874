using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Device;
using Phone = Device.Phone;
using RalsaRex;
using Xunit;

namespace SelviRel.Tests
{
    // A phone for one test: the app started on the Android stand-in against an API stand-in of its own, with a
    // fresh data folder. The host and Constants are static, so app tests run in the "Api" collection, one at a time.
    [Collection("Api")]
    public abstract class AppPrueba : IDisposable
    {
        protected readonly string Url = global::Api.ApiServer.Start();
        protected readonly string Datos = Path.Combine(Path.GetTempPath(), "selvirel-test-" + Guid.NewGuid().ToString("N"));
        readonly string version = Constants.VersionInstalada;

        // What a test needs of a game listed only in its season (Navidad 6, Niño 8, Quiniela 11): its card on the home
        // list, that card's draw still on sale, or its result on the results tab.
        public enum Necesidad { Tarjeta, Venta, Resultado }

        // Runs the test while the API stand-in's calendar lists such a draw, and skips it otherwise. The home list asks
        // for draws from today on and hides today's once closed; the results list holds the last two weeks.
        public sealed class FactConSorteoAttribute : FactAttribute
        {
            public FactConSorteoAttribute(int juego, Necesidad necesidad)
            {
                DateTime ahora = DateTime.Now, hoy = DateTime.Today;
                if (!global::Api.Sorteo.Ventana().Any(s => s.juego_id == juego && (necesidad == Necesidad.Resultado
                    ? s.Celebrado && s.fecha >= hoy.AddDays(-14)
                    : ahora < s.Cierre || necesidad == Necesidad.Tarjeta && s.fecha > hoy)))
                    Skip = "the API stand-in lists no " + new[] { "card", "draw on sale", "result" }[(int)necesidad] + " of game " + juego + " today";
            }
        }

        /// <summary>Starts (or starts again) the app on the same phone and returns what the start printed.</summary>
        protected string Arrancar()
        {
            Constants.user = null;
            Constants.cliente = null;
            var salida = Phone.Start(Url, Datos);
            Assert.Null(Android.Host.AndroidHost.Crash);
            return salida;
        }

        /// <summary>Performs device commands in order; returns what the last one printed.</summary>
        protected string Enviar(params string[] comandos)
        {
            string salida = null;
            foreach (var comando in comandos)
            {
                salida = Phone.Send(comando);
                Assert.Null(Android.Host.AndroidHost.Crash);
            }
            return salida;
        }

        protected string Pantalla() => Enviar("screen");

        /// <summary>The home list's position of the first (or the last) card of that game, or of its first on that weekday
        /// (the list follows the calendar).</summary>
        protected int Posicion(string juego, string dia = "", bool ultima = false)
        {
            var pantalla = Pantalla();
            var tarjetas = Regex.Matches(pantalla, Regex.Escape("\"" + juego + "\"") + "\\s+#txtFechaSorteo TextView \"" + dia);
            return Regex.Matches(pantalla.Substring(0, (ultima ? tarjetas[^1] : tarjetas[0]).Index), "#btnObtenerDecimos").Count;
        }

        /// <summary>The index of the first item of the list on screen whose lines hold the text, and those lines.</summary>
        protected static (int Indice, string Texto) Fila(string pantalla, string texto)
        {
            var partes = Regex.Split(pantalla, @"^\s*\[(\d+)\]\s*$", RegexOptions.Multiline);
            for (int i = 1; i + 1 < partes.Length; i += 2)
                if (partes[i + 1].Contains(texto))
                    return (int.Parse(partes[i]), partes[i + 1]);
            throw new Xunit.Sdk.XunitException("no item holds " + texto + " in\n" + pantalla);
        }

        protected static int Veces(string pantalla, string texto) => Regex.Matches(pantalla, Regex.Escape(texto)).Count;

        /// <summary>Opens that game's ticket of My tickets on screen and leaves the first-time certificate notice.</summary>
        protected string AbrirBoleto(string juego)
        {
            var pantalla = Enviar("item #listViewBoletos " + Fila(Pantalla(), "#NameSorteo TextView \"" + juego + "\"").Indice, "screen");
            return pantalla.Contains("[Entendido]") ? Enviar("dialog Entendido", "screen") : pantalla;
        }

        /// <summary>Performs the commands and returns what the API stand-in printed meanwhile (its e-mails, SMS and pushes).</summary>
        protected static string Consola(Action comandos)
        {
            var antes = Console.Out;
            var salida = new StringWriter();
            Console.SetOut(salida);
            try { comandos(); }
            finally { Console.SetOut(antes); }
            return salida.ToString();
        }

        /// <summary>From Home, signs in through the login screen as a person does; ends on the main screen.</summary>
        protected string Entrar(string email = "ana@example.com", string password = "Ana12345")
        {
            return Enviar("tap Iniciar sesión", "type #editText_email_login " + email,
                "type #editText_password_login " + password, "tap Entrar", "screen");
        }

        public void Dispose()
        {
            Phone.Stop();
            global::Api.ApiServer.Stop(Url);
            Constants.VersionInstalada = version;
            try { Directory.Delete(Datos, true); } catch (IOException) { }
        }
    }
}
