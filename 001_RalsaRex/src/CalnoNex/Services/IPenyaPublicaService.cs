/*
 * Async contract returning a list of PenyaPublica items, fetched in a single call.
 */
using CalnoNex.Models;

using System.Collections.Generic;


using System.Threading.Tasks;



namespace CalnoNex.Services

{
    public interface IPenyaPublicaService

    {

        Task<List<PenyaPublica>> ObtenerGruposDisponiblesAsync();

    }

}
