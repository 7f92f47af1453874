// Stands in for the backend server's own start: `dotnet run --project stubs/Api -- --urls http://127.0.0.1:5080
// [--version NUMBER]` runs it alone; it only ever listens on 127.0.0.1.
namespace Api
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var url = "http://127.0.0.1:5080";
            int i = Array.IndexOf(args, "--urls");
            if (i >= 0 && i + 1 < args.Length)
                url = args[i + 1];
            var uri = new Uri(url);
            if (uri.Host != "127.0.0.1" && uri.Host != "localhost")
            {
                Console.Error.WriteLine("The API stand-in listens on 127.0.0.1 only.");
                return 2;
            }
            var server = ApiServer.Iniciar(uri.Port);
            // --version NUMBER publishes that app version, so a signed-in start of an older app offers the update.
            int v = Array.IndexOf(args, "--version");
            if (v >= 0 && v + 1 < args.Length)
                server.estado.versiones.Add(new Version
                {
                    id = server.estado.versiones.Max(x => x.id) + 1, numero = args[v + 1], comentarios = "",
                    novedades = "<p>Versión " + args[v + 1] + ": mejoras y corrección de errores</p>", fecha = DateTime.Today.ToString("yyyy-MM-dd")
                });
            Console.WriteLine("API stand-in listening on " + server.Url);
            server.Esperar();
            return 0;
        }
    }
}
