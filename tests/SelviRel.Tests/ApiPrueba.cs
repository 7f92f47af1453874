using System;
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

        public void Dispose() => ApiServer.Stop(Url);
    }
}
