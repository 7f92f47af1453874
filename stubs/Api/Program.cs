// Stands in for the backend server's own start: `dotnet run --project stubs/Api -- --urls http://127.0.0.1:5080`
// runs it alone; it only ever listens on 127.0.0.1.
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
            Console.WriteLine("API stand-in listening on " + server.Url);
            server.Esperar();
            return 0;
        }
    }
}
