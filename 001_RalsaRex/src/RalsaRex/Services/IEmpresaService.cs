/*
 * Async contract to fetch an Empresa by a string pin and the Envios options for a diasSorteo
 * value.
 */
using RalsaRex.Models;

using System.Collections.Generic;

using System.Threading.Tasks;



namespace RalsaRex.Services

{

    public interface IEmpresaService

    {

        Task<Empresa> DameEmpresa(string pin);



        Task<List<Envios>> EnviosDireccion(int diasSorteo);

    }

}
