// Stands in for the backend REST server process: starts the routes on 127.0.0.1 (a free port, or the one given),
// each server with its own fresh state from seed.json, and serialises the requests on that state.
using System.Net;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace Api
{
    public class ApiServer
    {
        static readonly Dictionary<string, ApiServer> Servidores = new Dictionary<string, ApiServer>();

        internal readonly Estado estado = Estado.Cargar();
        // The card-payment stand-in answers unpaid until a test's own code calls AprobarPagosConTarjeta.
        internal bool pagosAprobados;
        readonly SemaphoreSlim turno = new SemaphoreSlim(1, 1);
        WebApplication app;
        public string Url { get; private set; }

        /// <summary>
        /// Starts a server in this process on a free loopback port and returns its base URL ("http://127.0.0.1:PORT/");
        /// the API is under "v1/", host files under "uploads/".
        /// </summary>
        public static string Start() => Iniciar(0).Url;

        /// <summary>
        /// Makes the card-payment stand-in of the server at that base URL approve the payments it is sent.
        /// </summary>
        public static void AprobarPagosConTarjeta(string url)
        {
            lock (Servidores)
                Servidores[url].pagosAprobados = true;
        }

        /// <summary>
        /// Stops the server started at that base URL.
        /// </summary>
        public static void Stop(string url)
        {
            ApiServer server;
            lock (Servidores)
                if (!Servidores.Remove(url, out server))
                    return;
            server.app.StopAsync().GetAwaiter().GetResult();
            // Disposing releases the host's configuration file watchers (one inotify instance each on Linux).
            server.app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        internal static ApiServer Iniciar(int puerto)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, puerto));
            var server = new ApiServer { app = builder.Build() };
            server.app.Use(async (ctx, next) =>
            {
                await server.turno.WaitAsync();
                try
                {
                    server.estado.Actualizar();
                    await next();
                }
                finally
                {
                    server.turno.Release();
                }
            });
            RutasCuentas.Mapear(server.app, server);
            RutasSorteos.Mapear(server.app, server);
            RutasJugadas.Mapear(server.app, server);
            RutasPagos.Mapear(server.app, server);
            Pasarela.Mapear(server.app, server);
            Intercom.Mapear(server.app, server);
            server.app.StartAsync().GetAwaiter().GetResult();
            var direccion = server.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            server.Url = direccion.TrimEnd('/') + "/";
            lock (Servidores)
                Servidores[server.Url] = server;
            return server;
        }

        public void Esperar() => app.WaitForShutdown();

        // ---- helpers the route groups share ----

        internal Cuenta Usuario(HttpContext ctx) => estado.PorToken(ctx.Request.Headers["token"].FirstOrDefault());

        // The account named in the path, when the token belongs to it.
        internal Cuenta Propia(HttpContext ctx, int id)
        {
            var c = Usuario(ctx);
            return c != null && c.id == id ? c : null;
        }

        internal static IResult Json(object valor, int estado = 200) => Results.Json(valor, Estado.Json, statusCode: estado);

        internal static async Task<Dictionary<string, string>> Cuerpo(HttpContext ctx)
        {
            var valores = new Dictionary<string, string>();
            if (ctx.Request.HasFormContentType)
            {
                foreach (var campo in await ctx.Request.ReadFormAsync())
                    valores[campo.Key] = campo.Value.ToString();
                return valores;
            }
            try
            {
                using var doc = await JsonDocument.ParseAsync(ctx.Request.Body);
                foreach (var p in doc.RootElement.EnumerateObject())
                    valores[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
            }
            catch (JsonException)
            {
            }
            return valores;
        }
    }
}
