/*
 * Fetches the newest record from the API's versiones endpoint (sorted by descending id, limit 1)
 * and returns either its notes split into lines or its version number. The two methods send the
 * same request on their own through BaseClient and share no state. Any failure is swallowed: notes
 * fall back to one error entry and the version to an empty string.
 */
using RalsaRex.Models;
using RalsaRex.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace RalsaRex.Services
{
	public class ActualizacionService : BaseService, IActualizacionService
	{
		public async Task<List<Actualizacion>> ObtenerNovedades()
		{
			string[] novedadesSeparadas = new string[]{};
			try
			{
				string url = $"{ApiUtils.ObtenerApiUrl()}versiones?limit=1&sort=-id";

				var result = await BaseClient.GetAsync(url);
				result.EnsureSuccessStatusCode();
				var json = await result.Content.ReadAsStringAsync();
				var actualizacionInfo = JsonConvert.DeserializeObject<List<Actualizacion>>(json);

				foreach (var item in actualizacionInfo)
				{
					item.novedades.IndexOf("<p>");

					// Strips paragraph tags so only text and newlines remain, e.g. "<p>A\nB</p>"
					// becomes "A\nB" and then two entries.
					item.novedades = item.novedades.Replace("<p>", "");
					item.novedades = item.novedades.Replace("</p>", "");

					// Reassigned for each item, so only the last record's lines survive; an empty
					// response list yields an empty result.
					novedadesSeparadas = item.novedades.Split('\n');
				}

				List<Actualizacion> novedades = new List<Actualizacion>();

				for (int i = 0; i < novedadesSeparadas.Length; i++)
				{
					novedades.Add(new Actualizacion() { novedades = novedadesSeparadas[i] });
				}
				return novedades;

			}
			catch (Exception)
			{
				List<Actualizacion> novedadesError = new List<Actualizacion>();
				novedadesError.Add(new Actualizacion() { novedades = "Error recibiendo datos" });
				return novedadesError;
			}
		}

		public async Task<string> ObtenerVersion()
		{
			string version = "";
			try
			{
				string url = $"{ApiUtils.ObtenerApiUrl()}versiones?limit=1&sort=-id";

				var result = await BaseClient.GetAsync(url);
				result.EnsureSuccessStatusCode();
				var json = await result.Content.ReadAsStringAsync();
				var actualizacionInfo = JsonConvert.DeserializeObject<List<Actualizacion>>(json);

				foreach (var item in actualizacionInfo)
				{
					// The last record's numero wins; with no records the empty string is returned.
					version = item.numero;
				}
				return version;
			}
			catch (Exception)
			{
				return "";
			}
		}
	}
}
