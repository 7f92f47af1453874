/*
 * Async contract for fetching the list of Actualizacion entries and a version string.
 */
using RalsaRex.Models;


using System.Collections.Generic;

using System.Threading.Tasks;



namespace RalsaRex.Services

{
    public interface IActualizacionService

    {

        Task<List<Actualizacion>> ObtenerNovedades();



        Task<string> ObtenerVersion();

    }

}
