/*
 * Loads the public groups available to join from the API and hands them back with every selected
 * flag cleared. Any failure gives null rather than an empty list.
 */
using CalnoNex.Models;
using CalnoNex.Services;
using RalsaRex.Services;
using RalsaRex.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace RalsaRex.Services
{
    public class PenyaPublicaService : BaseService, IPenyaPublicaService
    {
        public async Task<List<PenyaPublica>> ObtenerGruposDisponiblesAsync()
        {
            try
            {
                HttpResponseMessage response = await BaseClient.GetAsync(ApiUtils.ObtenerApiUrl() + "grupos/disponibles");
                response.EnsureSuccessStatusCode();
                var responseString = await response.Content.ReadAsStringAsync();
                List<PenyaPublica> listado = JsonConvert.DeserializeObject<List<PenyaPublica>>(responseString);
                // If the body is JSON null, listado is null and the loop throws, which the catch
                // turns into a null result.
                foreach (PenyaPublica penya in listado)
                {
                    // Clearing selected on each group means none starts selected, whatever the
                    // JSON held.
                    penya.selected = false;
                }
                return listado;
            }
            catch(Exception ex)
            {
                return null;
            }
        }
    }
}
