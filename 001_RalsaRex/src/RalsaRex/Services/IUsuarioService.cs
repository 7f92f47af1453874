/*
 * Async contract for everything tied to the signed-in user. It covers sign-in by email, Facebook,
 * Google and Apple, registration, password recovery and logout, account data and movements,
 * tickets and sharing them with friends, invitations, subscriptions, prize collection, phone
 * validation by SMS, stock lookup, and account deletion.
 */
using RalsaRex.Models;

using System.Collections.Generic;

using System.Threading.Tasks;



namespace RalsaRex.Services

{

    public interface IUsuarioService

    {

        Task<Usuario> IniciarSesion(string email, string password);

        Task<Usuario> IniciarSesionFB(string tokenFB);

        Task<bool> Logout();

        Task<List<Movimientos>> ObtenerMovimientos();

        Task<Cliente> GetClientData();

        Task<List<Boletos>> ObtenerBoletos();

        /// <summary>
        /// Takes the id as a string plus two flags, whose effect is left to the implementation.
        /// </summary>
        Task<Boletos> ObtenerBoletoPorID(string id, bool compartir, bool actualizarPublica);

        Task<Boletos> ObtenerBoletoComprobadorAvanzado(string ticketId);

        /// <summary>
        /// The amount is an int, so only whole amounts can be passed.
        /// </summary>
        Task<bool> CobrarPremio(int importe, string cuenta);

        /// <summary>
        /// Takes thirteen strings in a fixed order; swapping two of them, such as apellido1 and
        /// apellido2, still compiles, so callers must keep the order.
        /// </summary>
        Task<string> ModificarDatosPersonales(string nombre, string apellido1, string apellido2, string dni, string fecha, string movil, string email, string password, string numero_cuenta_bancaria, string direccion, string localidad, string provincia, string codigo_postal);

        Task<Usuario> Registro(string nombre, string email, string password);

        Task<bool> RecuperarPassword(string email);

        Task<List<Amigos>> ObtenerAmigos();

        Task<bool> CompartirConAmigos(int id, List<Amigos> amigos);

        Task<bool> CompartirConAmigoPorID(int id, int amigoID);

        Task<bool> AceptarInvitacionJugada(string id, bool aceptada);

        Task<bool> EliminarInvitacionJugada(int id);

        Task<string> Promociones(string codigo);

        /// <summary>
        /// limit and offset page the results; for example, limit 20 with offset 40 asks for the
        /// third page of twenty.
        /// </summary>
        Task<List<Compartir>> ObtenerInvitaciones(int id, int limit, int offset);

        Task<bool> AbonarseJugada(int JugadaId);

        Task<bool> DesabonarseJugada(int AbonoID);

        Task<bool> BorrarCliente();

        Task<bool> Validacion();

        /// <summary>
        /// Fully qualified, because CalnoNex.Models is not imported in this file.
        /// </summary>
        Task<List<CalnoNex.Models.JugadaPenya>> ObtenerParticipaciones();

        Task<string> GetGoogleAccessToken(string codeAuth, string client_id);

        Task<Usuario> LoginGoogle(string tokenGoogle);

        Task<string> SendSMS(string telefono);

        Task<string> ValidatePhone(string pinReceived);

        Task<Stock> CheckStock(string numberToSearch, string date);

        Task<string> RegisterCall(string phoneNumber);

        Task<string> GetAppleAccessToken(string codeAuth);

        Task<Usuario> LoginApple(string tokenApple);

        /// <summary>
        /// Returns a map from int keys to strings instead of a bool like BorrarCliente.
        /// </summary>
        Task<System.Collections.Generic.Dictionary<int, string>> DeleteAccount();
    }

}
