/*
 * Async contract for game data: game lists, results and single draws, a quiniela round, national
 * lottery by date, ticket scanning and receipts, refreshing scanned plays, and a certification
 * check.
 */
using CalnoNex.Models;
using RalsaRex.Models;

using System.Collections.Generic;

using System.Threading.Tasks;



namespace RalsaRex.Services

{

    public interface IJuegosService

    {

        Task<List<Juegos>> ObtenerJuegos(int juego_id);

        Task<List<Resultados>> ObtenerResultados();

        Task<List<Resultados>> ObtenerListaResultados(bool isFromNow);

        Task<Resultados> ObtenerSorteo(string sorteoID);

        Task<List<LoteriaNacional>> ObtenerLoteriaNacional(string fecha);

        Task<Juegos> ObtenerJornadaQuiniela(string id);

        /// <summary>
        /// Returns the IJugada interface, so callers see only the date unless they cast the result.
        /// </summary>
        Task<IJugada> ScanTicket(string barcode);

        Task<string> ObtenerResguardo(int id);

        Task<List<IJugada>> ActualizarJugadasEscaneadasAsync(List<IJugada> list);

        Task<string> CheckBlockchainCertification(int idJugada);
    }
}
