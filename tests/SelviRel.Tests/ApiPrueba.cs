using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Api;
using RalsaRex;
using RalsaRex.Enums;
using RalsaRex.Models;
using RalsaRex.Services;
using Xunit;

namespace SelviRel.Tests
{
    // The core keeps its user and URLs in static Constants, so every test that starts the API stand-in runs in
    // this one collection, one at a time, each against a server of its own.
    [CollectionDefinition("Api", DisableParallelization = true)]
    public class ApiColeccion
    {
    }

    public abstract class ApiPrueba : IDisposable
    {
        protected readonly string Url;

        protected ApiPrueba()
        {
            Url = ApiServer.Start();
            Constants.Entorno = Plataforma.Local;
            Constants.API_URL_LOCAL = Url + "v1/";
            Constants.HOST_URL_LOCAL = Url + "uploads/android/";
            Constants.user = null;
            Constants.cliente = null;
        }

        protected static async Task<Usuario> Entrar(string email, string password)
        {
            Constants.user = await new UsuarioService().IniciarSesion(email, password);
            return Constants.user;
        }

        // Loads a shop page with the token header, as the app's WebView does, submits its form and returns where the
        // answer redirects (the app's OK/KO markers).
        protected static async Task<string> Pagar(string url)
        {
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            var pagina = new HttpRequestMessage(HttpMethod.Get, url);
            pagina.Headers.Add("token", Constants.user.token);
            var html = await (await http.SendAsync(pagina)).Content.ReadAsStringAsync();
            var accion = Regex.Match(html, "<form method=\"post\" action=\"([^\"]+)\">").Groups[1].Value;
            var campos = Regex.Matches(html, "<input type=\"hidden\" name=\"(\\w+)\" value=\"(\\w+)\">").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            var respuesta = await http.PostAsync(new Uri(new Uri(url), accion), new FormUrlEncodedContent(campos));
            return respuesta.Headers.Location?.OriginalString;
        }

        public void Dispose() => ApiServer.Stop(Url);
    }
}
