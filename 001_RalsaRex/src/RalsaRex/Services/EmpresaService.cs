/*
 * Fetches company and shipping data through the token-carrying client from BaseService. Both
 * methods turn any failure, including a non-success status raised by EnsureSuccessStatusCode, into
 * a fallback value: an Empresa with id -1, or an empty list.
 */
using RalsaRex.Models;
using RalsaRex.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace RalsaRex.Services
{
    public class EmpresaService : BaseService, IEmpresaService
    {
        public async Task<Empresa> DameEmpresa(string pin)
        {
            try
            {
                // BaseClient is read inside the try, so a null Constants.user also ends in the id
                // -1 fallback. The pin is appended to the path as it is.
                var response = await BaseClient.GetAsync(ApiUtils.ObtenerApiUrl() + "empresas/" + pin);
                response.EnsureSuccessStatusCode();
                var responseString = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<Empresa>(responseString);
            }
            catch (Exception ex)
            {
                return new Empresa { id = -1 };
            }
        }
        public async Task<List<Envios>> EnviosDireccion(int diasSorteo)
        {
            try
            {
                // diasSorteo follows a literal "<", so 5 gives the query
                // envios?dias_entrega_max=<5.
                var response = await BaseClient.GetAsync(ApiUtils.ObtenerApiUrl() + "envios?dias_entrega_max=<" + diasSorteo);
                response.EnsureSuccessStatusCode();
                var responseString = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<Envios>>(responseString);
            }
            catch (Exception ex)
            {
                return new List<Envios>();
            }
        }
    }
}
