/*
 * Fetches lottery draw data from a remote API over HTTP, reshapes each item into display text, and
 * returns lists for the views. Every request joins a path to ApiUtils.ObtenerApiUrl(), sends a GET
 * through the inherited BaseClient, and deserializes the body with Json.NET. Draw lists go through
 * ObtainFormattedList, which writes into the shared juegosList field. Result lists also refill
 * Constants.resultadosElMillonList as a side effect. Scanned tickets are identified by searching
 * the raw JSON text and are saved to Constants.bdLocal. Most methods catch every exception and
 * return null, an empty value or a placeholder, so callers must handle all three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CalnoNex.Models;
using CalnoNex.Models.ScannerModels.JugadasEscaneadas;
using Newtonsoft.Json;

using RalsaRex.Utils;
using RalsaRex.Models;

namespace RalsaRex.Services
{
	/// <summary>
	/// Holds one piece of state, juegosList, which ObtainFormattedList replaces on each call. Every
	/// other method works only with locals and the static Constants members.
	/// </summary>
	public class JuegosService : BaseService, IJuegosService
	{
		/// <summary>
		/// ObtainFormattedList reassigns this field on each call and returns it. The list from one
		/// call is therefore not the list the next call fills, so ObtenerJuegos can keep both of
		/// its formatted lists.
		/// </summary>
		List<Juegos> juegosList { get; set; }

		/// <summary>
		/// Devuelve una lista con los juegos de la semana
		/// </summary>
		/// <returns></returns>
		public async Task<List<Juegos>> ObtenerJuegos(int juego_id)
		{
			// The limit caps the server response at 50 draws, counting both the special and
			// regular lists together in one request.
			var urlWithLimit = "&limit=50";
			var thisDay = DateTime.Today;
			var fecha = CalendarioUtils.ObtenerFechaStringConGuiones(thisDay);

			HttpResponseMessage response = new HttpResponseMessage();

			try
			{
				// The query asks for draws dated today or later, ascending by date. The date
				// string comes from the same formatting helper the other methods use.
				var url = ApiUtils.ObtenerApiUrl()+"sorteos/avanzado?sort=fecha&fecha=>=" + fecha + urlWithLimit;
				// A juego_id of -1 means every game; any other value adds a server-side filter.
				if(juego_id != -1) {
					url = url +"&juego_id="+juego_id;
				}

				response = await BaseClient.GetAsync(url);

				// A non-success status throws here and lands in the catch below, so the caller
				// gets null rather than a partial list.
				response.EnsureSuccessStatusCode();

				var json = await response.Content.ReadAsStringAsync();


				var listaJuegos = JsonConvert.DeserializeObject<JuegosResponse>(json);
				// With no game filter, the regular draws are also reordered by
				// JuegoUtils.OrdenarListadoJuegosPorBote after formatting. A single-game request
				// skips that ordering because it is sorted by date further down.
				listaJuegos.ListadoSorteos = juego_id != -1 ? ObtainFormattedList(listaJuegos.ListadoSorteos) : JuegoUtils.OrdenarListadoJuegosPorBote(ObtainFormattedList(listaJuegos.ListadoSorteos));
				listaJuegos.ListadoEspecial = ObtainFormattedList(listaJuegos.ListadoEspecial);
				// The regular draws are appended after the special ones, so the returned list is
				// the special list with the regular list at its tail.
				listaJuegos.ListadoEspecial.AddRange(listaJuegos.ListadoSorteos);

				if(juego_id != -1) {
					//ordenar por fecha
					listaJuegos.ListadoEspecial.Sort((a, b) => DateTime.Parse(a.fecha).CompareTo(DateTime.Parse(b.fecha)));
					// The filter runs after the date sort and drops anything the server returned
					// for other games. List.Sort is not stable, so draws on the same date may come
					// out in any order.
					listaJuegos.ListadoEspecial = listaJuegos.ListadoEspecial.Where(j => j.juego_id == juego_id).ToList();

				}

				return listaJuegos.ListadoEspecial;
			}
			catch (Exception)
			{

				// Network failures, HTTP errors, a null list in the JSON, and parse failures
				// inside ObtainFormattedList all end here as null.
				return null;
			}
		}

		/// <summary>
		/// Devuelve una lista con los juegos, formateada para poder ser mostrados
		/// </summary>
		/// <returns></returns>
		List<Juegos> ObtainFormattedList(List<Juegos> list)
		{
			// A new list replaces the field on every call; see the field comment for why that
			// matters to ObtenerJuegos.
			juegosList = new List<Juegos>();

			foreach (var juego in list)
			{

				var fechaFormateada = CalendarioUtils.ObtenerFechaDatetime(juego.fecha);
				Boolean oculto = false;

				var thisDay = DateTime.Today;
				// Whole days between the draw date and today select the label. For example, a draw
				// three days ahead gives 3 and becomes "en 3 días". A draw seven days ahead falls
				// to the weekday-and-month text.
				var diferenciaDias = (fechaFormateada - thisDay).TotalDays;
				// Draws today, or already past, are checked against their closing time. If closing
				// has passed they are hidden from the output but are still labelled.
				if (diferenciaDias < 1)
				{
					var hoyDia = DateTime.Now;
					new DateTime(hoyDia.Year, hoyDia.Month, hoyDia.Day, 
						int.Parse(juego.hora_limite_sorteo.Substring(0, 2)),
						int.Parse(juego.hora_limite_sorteo.Substring(3, 2)),
						hoyDia.Second);
					// The closing moment is the first 10 characters of fecha_limite joined with
					// hora_limite_sorteo, parsed as "yyyy-MM-dd HH:mm:ss". For example, a limit
					// time of "21:30:00" on today's date hides the draw once the clock passes
					// 21:30. A malformed value throws and fails the whole ObtenerJuegos call.
					var contadorHora = DateTime.ParseExact(juego.fecha_limite.Substring(0,10) + " " + juego.hora_limite_sorteo, 
						"yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
					if (contadorHora < hoyDia)
					{
						oculto = true;
					}

					juego.dias_restantes = "esta noche";


				}
				else if (diferenciaDias == 1)
				{
					juego.dias_restantes = "mañana";
				}
				else if (diferenciaDias <= 5)
				{

					juego.dias_restantes = "en " + diferenciaDias.ToString() + " días";
				}
				else
				{
					juego.dias_restantes = CalendarioUtils.ObtenerDiaSemana(fechaFormateada.DayOfWeek) + ", " + fechaFormateada.Day + " " + CalendarioUtils.ObtenerMes(fechaFormateada.Month);

				}

				// The display name comes from JuegoUtils for every game, whether or not the game
				// is kept below.
				juego.nombre = JuegoUtils.ObtenerNombreSorteo(juego.juego_id, true);
				if (juego.juego_id == 6 || juego.juego_id == 7 || juego.juego_id == 8)
				{
					juego.ImagenDecimo = JuegoUtils.ObtenerMiniaturaDecimo(juego.Miniaturas);
				}

				// Game 11 shows a matchday title and its info text and never shows a jackpot,
				// whatever its bote value is.
				if (juego.juego_id == 11)
				{
					juego.titulo = "JORNADA " + juego.num_jornada + " " + juego.dias_restantes;
					juego.mensaje = juego.info_jornada;
					juego.TieneBote = false;
				}
				else if (juego.bote == "0")
				{
					juego.titulo = "SORTEO " + juego.dias_restantes;
					juego.mensaje = "Tu suerte a la vuelta de la esquina";
					juego.TieneBote = false;
				}
				else
				{
					if(juego.juego_id == 7 || juego.juego_id == 6) {
						juego.titulo = "SORTEO " + juego.dias_restantes;
					}
					else  {
						juego.titulo = "BOTE " + juego.dias_restantes;
					}
					// The jackpot is parsed and grouped with the current culture, then commas
					// become dots. For example, "1500000" becomes "1,500,000" where the culture
					// groups with commas, and ends as "1.500.000€". A non-numeric bote throws and
					// fails the whole call.
					juego.mensaje = string.Format("{0:0,0}", double.Parse(juego.bote)).Replace(',', '.') + "€";
					juego.TieneBote = true;
				}


				// This rewrites the time to, for example, "Cierre 21:30 h". It must come after the
				// closing-time parse above, which needs the raw "HH:mm:ss" value.
				juego.hora_limite_sorteo = "Cierre " + juego.hora_limite_sorteo.Substring(0, 5) + " h";



				if (!oculto)
				{
					// Only these game ids reach the output. Any other id is dropped here even when
					// it is not hidden.
					if (juego.juego_id == 1 || juego.juego_id == 3 || juego.juego_id == 4 || juego.juego_id == 5 || juego.juego_id == 6 || juego.juego_id == 7 || juego.juego_id == 8 || juego.juego_id == 11)
					{

						if (juego.juego_id == 6)
						{
							// Game 6 entries are inserted at the front, so within this method's
							// output they come before every other kept entry. The copy carries
							// only the listed properties; anything else on the parsed item, such
							// as num_jornada or Miniaturas, is left behind. idFecha joins the game
							// id and date, for example "7 " followed by the date string.
							juegosList.Insert(0, new Juegos
							{
								seleccionado = false,
								bote = juego.bote,
								id = juego.id,
								TieneBote = juego.TieneBote,
								juego_id = juego.juego_id,
								fecha = juego.fecha,
								imagen = juego.imagen,
								nombre = juego.nombre,
								titulo = juego.titulo,
								mensaje = juego.mensaje,
								dias_restantes = juego.dias_restantes,
								hora_limite_sorteo = juego.hora_limite_sorteo,
								idFecha = juego.juego_id + " " + juego.fecha,
								precio = juego.precio,
								ImagenDecimo = juego.ImagenDecimo
							});
						}
						else if (juego.juego_id == 8)
						{
							juegosList.Add(new Juegos
							{
								seleccionado = false,
								id = juego.id,
								bote = juego.bote,
								TieneBote = juego.TieneBote,
								juego_id = juego.juego_id,
								fecha = juego.fecha,
								imagen = juego.imagen,
								nombre = juego.nombre,
								titulo = juego.titulo,
								mensaje = juego.mensaje,
								dias_restantes = juego.dias_restantes,
								hora_limite_sorteo = juego.hora_limite_sorteo,
								idFecha = juego.juego_id + " " + juego.fecha,
								precio = juego.precio,
								ImagenDecimo = juego.ImagenDecimo
							});
						}
						else
						{
							juegosList.Add(new Juegos
							{
								seleccionado = false,
								id = juego.id,
								bote = juego.bote,
								TieneBote = juego.TieneBote,
								juego_id = juego.juego_id,
								fecha = juego.fecha,
								imagen = juego.imagen,
								nombre = juego.nombre,
								titulo = juego.titulo,
								mensaje = juego.mensaje,
								dias_restantes = juego.dias_restantes,
								hora_limite_sorteo = juego.hora_limite_sorteo,
								idFecha = juego.juego_id + " " + juego.fecha,
								precio = juego.precio,
								ImagenDecimo = juego.ImagenDecimo
							});
						}
					}
				}



			}
			// The returned reference is the juegosList field itself.
			return juegosList;
		}

		/// <summary>
		/// Returns past, already-scrutinised draws for display and refreshes the game 9 list in
		/// Constants. On any failure it returns null.
		/// </summary>
		public async Task<List<Resultados>> ObtenerResultados()
		{
			var thisDay = DateTime.Today;

			var fecha = CalendarioUtils.ObtenerFechaStringConGuiones(thisDay);

			try
			{
				// The query asks for draws before today that have a scrutiny value, newest first,
				// at most 100.
				var response = await BaseClient.GetAsync(ApiUtils.ObtenerApiUrl()+"sorteos?sort=-fecha&fecha=<" + fecha + "&escrutado=<>null&limit=100");

				response.EnsureSuccessStatusCode();

				var json = await response.Content.ReadAsStringAsync();
				var listaResultados = new List<Resultados>();
				var resultadosAux = JsonConvert.DeserializeObject<List<Resultados>>(json);
				// The shared list is emptied before the loop, so after a successful call it holds
				// only game 9 entries from this response. If an exception interrupts the loop, it
				// keeps whatever was added before the failure.
				Constants.resultadosElMillonList = new List<Resultados>();

				foreach (var resultado in resultadosAux)
				{
					var fechaFormateada = CalendarioUtils.ObtenerFechaDatetime(resultado.fecha);

					resultado.fechaFormato = CalendarioUtils.ObtenerDiaSemana(fechaFormateada.DayOfWeek) + ", " + fechaFormateada.Day + " " + CalendarioUtils.ObtenerMes(fechaFormateada.Month);
					// A missing auxiliary block is replaced with an empty one so the property
					// reads in the switch do not throw on null.
					if (resultado.valores_auxiliares == null)
					{
						resultado.valores_auxiliares = new Valores_auxiliares();
					}

					resultado.nombre = JuegoUtils.ObtenerNombreSorteo(resultado.juego_id, true);

					switch (resultado.juego_id)
					{
						// Games 1 and 4 read six numbers and games 3 and 5 read five. A shorter
						// numeros array throws, and the whole method returns null.
						case 1:
							resultado.Valores = "R: " + resultado.valores_auxiliares.reintegro + " C: " + resultado.valores_auxiliares.complementario;
							resultado.combinacion = resultado.numeros[0] + " " + resultado.numeros[1] + " " + resultado.numeros[2] + " " + resultado.numeros[3] + " " + resultado.numeros[4] + " " + resultado.numeros[5];
							break;

						case 3:
							resultado.Valores = "★ " + resultado.valores_auxiliares.estrella_1 + " ★ " + resultado.valores_auxiliares.estrella_2;
							resultado.combinacion = resultado.numeros[0] + " " + resultado.numeros[1] + " " + resultado.numeros[2] + " " + resultado.numeros[3] + " " + resultado.numeros[4] + " ";
							break;
							
						case 4:
							resultado.Valores = "R: " + resultado.valores_auxiliares.reintegro + " C: " + resultado.valores_auxiliares.complementario + " Joker: " + resultado.valores_auxiliares.joker;
							resultado.combinacion = resultado.numeros[0] + " " + resultado.numeros[1] + " " + resultado.numeros[2] + " " + resultado.numeros[3] + " " + resultado.numeros[4] + " " + resultado.numeros[5];
							break;

						case 5:
							resultado.Valores = "R: " + resultado.valores_auxiliares.clave;
							resultado.combinacion = resultado.numeros[0] + " " + resultado.numeros[1] + " " + resultado.numeros[2] + " " + resultado.numeros[3] + " " + resultado.numeros[4] + " ";
							break;

						case 6:
							resultado.Valores = resultado.valores_auxiliares.premio1_loteria;
							resultado.combinacion = "Sorteo de navidad";
							break;

						case 7:
							resultado.Valores = resultado.valores_auxiliares.premio1_loteria;
							resultado.combinacion = "Lotería Nacional";
							break;

						case 8:
							resultado.Valores = resultado.valores_auxiliares.premio1_loteria;
							resultado.combinacion = "Sorteo del Niño";
							break;
						// Game 9 is only copied into the Constants list. It matches neither filter
						// below, so it never appears in the returned list.
						case 9:
							Constants.resultadosElMillonList.Add(new Resultados
							{
								juego_id = resultado.juego_id,
								fecha = resultado.fecha,
								numeros = resultado.numeros
							});
							break;
						case 11:
							resultado.Valores = resultado.info_jornada;
							resultado.combinacion = "Jornada " + resultado.num_jornada;
							break;
						default:
							break;
					}


					// These games are always returned. Games 6 and 8 are time-limited below, and
					// any other id is skipped.
					if (resultado.juego_id == 1 || resultado.juego_id == 3 || resultado.juego_id == 4 || resultado.juego_id == 5 || resultado.juego_id == 7 || resultado.juego_id == 11)
					{
						listaResultados.Add(new Resultados
						{
							id = resultado.id,
							juego_id = resultado.juego_id,
							fecha = resultado.fecha,
							nombre = resultado.nombre,
							combinacion = resultado.combinacion,
							Valores = resultado.Valores,
							fechaFormato = resultado.fechaFormato,
							numeros = resultado.numeros,
							valores_auxiliares = resultado.valores_auxiliares
						});

					}
					else if (resultado.juego_id == 8 || resultado.juego_id == 6)
					{
						//solo metemos los decimos ganadores de los ultimos 30 dias
						if ((thisDay - fechaFormateada).TotalDays < 30)
						{
							listaResultados.Add(new Resultados
							{
								id = resultado.id,
								juego_id = resultado.juego_id,
								fecha = resultado.fecha,
								nombre = resultado.nombre,
								combinacion = resultado.combinacion,
								Valores = resultado.Valores,
								fechaFormato = resultado.fechaFormato,
								numeros = resultado.numeros,
								valores_auxiliares = resultado.valores_auxiliares,

							});
						}
					}

				}

				return listaResultados;
			}
			catch (Exception)
			{

				return null;
			}
		}

		/// <summary>
		/// Runs the same per-item processing as ObtenerResultados against the listing endpoint. A
		/// change to one of the two loops is not applied to the other.
		/// </summary>
		public async Task<List<Resultados>> ObtenerListaResultados(bool isFromNow)
		{
			var thisDay = DateTime.Today;

			var fecha = CalendarioUtils.ObtenerFechaStringConGuiones(thisDay);
			HttpResponseMessage response = null;

			try
			{
				// When isFromNow is true, the server is given today's date as the initial date;
				// otherwise the full listing is requested.
				if (isFromNow)
				{
					response = await BaseClient.GetAsync(ApiUtils.ObtenerApiUrl()+"sorteos/listado?initial_date=" + fecha);
				}
				else
				{
					response = await BaseClient.GetAsync(ApiUtils.ObtenerApiUrl()+"sorteos/listado");
				}


				response.EnsureSuccessStatusCode();

				var json = await response.Content.ReadAsStringAsync();
				var listaResultados = new List<Resultados>();
				var resultadosAux = JsonConvert.DeserializeObject<List<Resultados>>(json);
				// This replaces the same shared game 9 list that ObtenerResultados fills, so
				// whichever of the two runs last decides its contents.
				Constants.resultadosElMillonList = new List<Resultados>();


				foreach (var resultado in resultadosAux)
				{
					var fechaFormateada = CalendarioUtils.ObtenerFechaDatetime(resultado.fecha);

					resultado.fechaFormato = CalendarioUtils.ObtenerDiaSemana(fechaFormateada.DayOfWeek) + ", " + fechaFormateada.Day + " " + CalendarioUtils.ObtenerMes(fechaFormateada.Month);
					if (resultado.valores_auxiliares == null)
					{
						resultado.valores_auxiliares = new Valores_auxiliares();
					}

					resultado.nombre = JuegoUtils.ObtenerNombreSorteo(resultado.juego_id, true);

					switch (resultado.juego_id)
					{
						case 1:
							resultado.Valores = "R: " + resultado.valores_auxiliares.reintegro + " C: " + resultado.valores_auxiliares.complementario;
							resultado.combinacion = resultado.numeros[0] + " " + resultado.numeros[1] + " " + resultado.numeros[2] + " " + resultado.numeros[3] + " " + resultado.numeros[4] + " " + resultado.numeros[5];
							break;

						case 3:
							resultado.Valores = "★ " + resultado.valores_auxiliares.estrella_1 + " ★ " + resultado.valores_auxiliares.estrella_2;
							resultado.combinacion = resultado.numeros[0] + " " + resultado.numeros[1] + " " + resultado.numeros[2] + " " + resultado.numeros[3] + " " + resultado.numeros[4] + " ";
							break;

						case 4:
							resultado.Valores = "R: " + resultado.valores_auxiliares.reintegro + " C: " + resultado.valores_auxiliares.complementario + " Joker: " + resultado.valores_auxiliares.joker;
							resultado.combinacion = resultado.numeros[0] + " " + resultado.numeros[1] + " " + resultado.numeros[2] + " " + resultado.numeros[3] + " " + resultado.numeros[4] + " " + resultado.numeros[5];
							break;

						case 5:
							resultado.Valores = "R: " + resultado.valores_auxiliares.clave;
							resultado.combinacion = resultado.numeros[0] + " " + resultado.numeros[1] + " " + resultado.numeros[2] + " " + resultado.numeros[3] + " " + resultado.numeros[4] + " ";
							break;

						case 6:
							resultado.Valores = resultado.valores_auxiliares.premio1_loteria;
							resultado.combinacion = "Sorteo de navidad";
							break;

						case 7:
							resultado.Valores = resultado.valores_auxiliares.premio1_loteria;
							resultado.combinacion = "Lotería Nacional";
							break;

						case 8:
							resultado.Valores = resultado.valores_auxiliares.premio1_loteria;
							resultado.combinacion = "Sorteo del Niño";
							break;
						case 9:
							Constants.resultadosElMillonList.Add(new Resultados
							{
								juego_id = resultado.juego_id,
								fecha = resultado.fecha,
								numeros = resultado.numeros
							});
							break;
						case 11:
							resultado.Valores = resultado.info_jornada;
							resultado.combinacion = "Jornada " + resultado.num_jornada;
							break;
						default:
							break;
					}


					if (resultado.juego_id == 1 || resultado.juego_id == 3 || resultado.juego_id == 4 || resultado.juego_id == 5 || resultado.juego_id == 7 || resultado.juego_id == 11)
					{
						listaResultados.Add(new Resultados
						{
							id = resultado.id,
							juego_id = resultado.juego_id,
							fecha = resultado.fecha,
							nombre = resultado.nombre,
							combinacion = resultado.combinacion,
							Valores = resultado.Valores,
							fechaFormato = resultado.fechaFormato,
							numeros = resultado.numeros,
							valores_auxiliares = resultado.valores_auxiliares
						});

					}
					else if (resultado.juego_id == 8 || resultado.juego_id == 6)
					{
						//solo metemos los decimos ganadores de los ultimos 30 dias
						if ((thisDay - fechaFormateada).TotalDays < 30)
						{
							listaResultados.Add(new Resultados
							{
								id = resultado.id,
								juego_id = resultado.juego_id,
								fecha = resultado.fecha,
								nombre = resultado.nombre,
								combinacion = resultado.combinacion,
								Valores = resultado.Valores,
								fechaFormato = resultado.fechaFormato,
								numeros = resultado.numeros,
								valores_auxiliares = resultado.valores_auxiliares,

							});
						}
					}

				}

				return listaResultados;
			}
			catch (Exception)
			{

				return null;
			}
		}

		/// <summary>
		/// Loads one draw with its prize table. It returns null for an empty body, an HTTP error,
		/// or any parse failure.
		/// </summary>
		public async Task<Resultados> ObtenerSorteo(string sorteoID)
		{
			try
			{
				var response = await BaseClient.GetAsync(ApiUtils .ObtenerApiUrl()+"sorteos/" + sorteoID);

				response.EnsureSuccessStatusCode();

				var json = await response.Content.ReadAsStringAsync();

				if (string.IsNullOrEmpty(json)){
					return null;
				}
				var sorteo = JsonConvert.DeserializeObject<Resultados>(json);
				// Each amount is formatted with the invariant culture to two decimals. For
				// example, 12.5 becomes "12.50€". A null premios list throws here and the method
				// returns null.
				for (int i = 0; i < sorteo.premios.Count; i++)
				{
					sorteo.premios[i].ImporteString = sorteo.premios[i].Importe.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "€";
				}


				// Only the listed fields are copied into the returned object; display fields such
				// as nombre or fechaFormato are left unset.
				return new Resultados
				{
					juego_id = sorteo.juego_id,
					numeros = sorteo.numeros,
					valores_auxiliares = sorteo.valores_auxiliares,
					premios = sorteo.premios,
					premios_loteria_nacional = sorteo.premios_loteria_nacional,
					fecha = sorteo.fecha,
					id = sorteo.id,
					Partidos = sorteo.Partidos,
					SorteosRelacionados = sorteo.SorteosRelacionados
				};
			}
			catch (Exception)
			{

				return null;
			}
		}

		/// <summary>
		/// Returns ticket numbers in stock for a date string, which is passed to the query
		/// unchanged.
		/// </summary>
		public async Task<List<LoteriaNacional>> ObtenerLoteriaNacional(string fecha)
		{


			try
			{
				var response = await BaseClient.GetAsync(ApiUtils.ObtenerApiUrl()+"stock?fecha=" + fecha);

				response.EnsureSuccessStatusCode();

				var json = await response.Content.ReadAsStringAsync();
				var listaLoteria = new List<LoteriaNacional>();
				var listaAux = JsonConvert.DeserializeObject<List<LoteriaNacional>>(json);
				foreach (var loteria in listaAux)
				{
					// Each entry starts with zero chosen and zero to buy, not loaded, and an
					// availability label. For example, a quantity of 3 gives "Quedan 3".
					listaLoteria.Add(new LoteriaNacional
					{
						id = loteria.id,
						cantidad = loteria.cantidad,
						numero = loteria.numero,
						disponible = "Quedan " + loteria.cantidad,
						Comprar = 0,
						elegidos = 0,
						celda_cargada = false
					});
				}

			
				return listaLoteria;
			}
			catch (Exception)
			{
				// On failure the caller receives a one-element list holding a default
				// LoteriaNacional rather than null, so a count of 1 does not prove the request
				// succeeded.
				var list = new List<LoteriaNacional>();
				list.Add(new LoteriaNacional());
				return list;
			}
		}

		/// <summary>
		/// Reads a draw from the same endpoint as ObtenerSorteo but deserializes it as Juegos. On
		/// failure it returns an empty Juegos, never null.
		/// </summary>
		public async Task<Juegos> ObtenerJornadaQuiniela(string id)
		{
			try
			{
				var response = await BaseClient.GetAsync(ApiUtils.ObtenerApiUrl()+"sorteos/" + id);

				response.EnsureSuccessStatusCode();

				var json = await response.Content.ReadAsStringAsync();

				return JsonConvert.DeserializeObject<Juegos>(json);
			}
			catch (Exception)
			{
				return new Juegos();
			}
		}

		public async Task<IJugada> ScanTicket(string barcode)
		{
			// The response is created up front so the catch block can read StatusCode even when
			// GetAsync itself throws.
			HttpResponseMessage response = new HttpResponseMessage();
			var url = ApiUtils.ObtenerApiUrl()+"qr/premio?codigo=";
			url += barcode;
			try
			{
				response = await BaseClient.GetAsync(url);


				response.EnsureSuccessStatusCode();

				var json = await response.Content.ReadAsStringAsync();

				// ProcesarJuego can return null, and that null is still wrapped in a list and sent
				// to local storage.
				var juego = ProcesarJuego(json, barcode);
				var listaJugadas = new List<IJugada>();
				listaJugadas.Add(juego);
				// The ticket is stored locally before being returned, so a successful scan has
				// already been saved when the caller gets it.
				Constants.bdLocal.AgregarJugada(listaJugadas);

				return juego;
			}
			catch (Exception)
			{
				// Both branches return the same error ticket. It has estado -1 and no barcode,
				// which is the shape ActualizarJugadasEscaneadasAsync checks for.
				if (response.StatusCode == HttpStatusCode.InternalServerError) {
					return new JugadaEscaneada{
						premio = 0,
						estado = -1,
						mensaje = "Algo ha fallado y no hemos podido procesar la imagen."
					};
				}
				else {
					return new JugadaEscaneada{
						premio = 0,
						estado = -1,
						mensaje = "Algo ha fallado y no hemos podido procesar la imagen."
					};
				}

			}
		}


		/// <summary>
		/// Chooses the ticket model by searching the raw JSON text rather than reading a parsed
		/// field. Branches are tried in order and the first match wins, so the order decides
		/// payloads that contain more than one of these fragments. A game 8 payload, or one
		/// matching no branch, returns null. Each converted ticket gets the scanned barcode
		/// attached.
		/// </summary>
		private IJugada ProcesarJuego(string json, string barcode)
		{
			IJugada juego = null;

			if (json.Contains(@"""juego_id"":1,") || json.Contains(@"""id"":1,"))
			{
				var jugadaBonoloto = JsonConvert.DeserializeObject<JugadaBonoloto>(json);

				var jugada = jugadaBonoloto.ConvertirJugadaEscaneada();
				jugada.barcode = barcode;
				juego = jugada;
			}
			else if (json.Contains(@"""juego_id"":3") || json.Contains(@"""id"":3,"))
			{

				var jugadaEuro = JsonConvert.DeserializeObject<JugadaEuromillones>(json);

				var jugada = jugadaEuro.ConvertirJugadaEscaneada();
				jugada.barcode = barcode;
				juego = jugada;
			}
			else if (json.Contains(@"""juego_id"":4,") || json.Contains(@"""id"":4,"))
			{


				var jugadaPrimi = JsonConvert.DeserializeObject<JugadaPrimitiva>(json);

				var jugada = jugadaPrimi.ConvertirJugadaEscaneada();
				jugada.barcode = barcode;
				juego = jugada;
			}
			else if (json.Contains(@"""juego_id"":5,") || json.Contains(@"""id"":5,"))
			{


				var jugadaGordo = JsonConvert.DeserializeObject<JugadaGordo>(json);

				var jugada = jugadaGordo.ConvertirJugadaEscaneada();
				jugada.barcode = barcode;
				juego = jugada;
			}
			else if (json.Contains(@"""juego_id"":6,") || json.Contains(@"""id"":6,"))
			{


				var jugadaNavidad = JsonConvert.DeserializeObject<JugadaLoteriaNacional>(json);

				var jugada = jugadaNavidad.ConvertirJugadaEscaneada();
				jugada.barcode = barcode;
				juego = jugada;
			}
			else if (json.Contains(@"""juego_id"":8,"))
			{
				//del niño
			}
			else if (json.Contains(@"""juego_id"":7,") || json.Contains(@"""id"":7,"))
			{

				var jugadaNacional = JsonConvert.DeserializeObject<JugadaLoteriaNacional>(json);

				var jugada = jugadaNacional.ConvertirJugadaEscaneada();
				jugada.barcode = barcode;
				juego = jugada;

			}
			else if (json.Contains(@"""juego_id"":11,") || json.Contains(@"""id"":11,"))
			{
				var jugadaQuiniela = JsonConvert.DeserializeObject<JugadaQuiniela>(json);

				var jugada = jugadaQuiniela.ConvertirJugadaEscaneada();
				jugada.barcode = barcode;
				juego = jugada;
			}
			return juego;
		}

		/// <summary>
		/// Returns the raw response body as a string, or an empty string on any failure.
		/// </summary>
		public async Task<string> ObtenerResguardo(int id)
		{
			try
			{
				var response = await BaseClient.GetAsync(ApiUtils.ObtenerApiUrl()+"jugadas/" + id + "/resguardo");

				response.EnsureSuccessStatusCode();

				return await response.Content.ReadAsStringAsync();
			}
			catch (Exception)
			{
				return "";
			}
		}

        /// <summary>
        /// Re-scans stored tickets whose date is before today and whose estado is 1, replacing them
        /// in place in the same list. Every element must be a JugadaEscaneada, or the cast throws
        /// and nothing here catches it. Each re-scan also stores the ticket locally again through
        /// ScanTicket.
        /// </summary>
        public async Task<List<IJugada>> ActualizarJugadasEscaneadasAsync(List<IJugada> list)
        {
			for (int i = 0; i < list.Count; i++) {
				
				JugadaEscaneada juego = (JugadaEscaneada)list[i];
				if(juego.obtenerFecha() < DateTime.Today && juego.estado == 1) {
					// A failed re-check keeps the stored ticket in the returned list.
					var nuevo = await ScanTicket(juego.barcode);
					// This matches the error shape ScanTicket builds in its catch: estado -1 with
					// no barcode.
					if (!(nuevo is JugadaEscaneada error && error.estado == -1 && error.barcode == null)) {
						list[i] = nuevo;
					}
				}
			}
			return list;
        }

		/// <summary>
		/// No status check is made, so the body of any response is examined. An empty body, or one
		/// containing "error" anywhere, gives null. Otherwise the "url" property is returned. If
		/// that property is missing, GetValue returns null, the ToString call throws, and the catch
		/// returns null.
		/// </summary>
		public async Task<string> CheckBlockchainCertification(int idJugada) {

			HttpResponseMessage response = new HttpResponseMessage();
			var urlCertificado = ApiUtils.ObtenerApiUrl()+"jugadas/" + idJugada.ToString() + "/url-certificado";
			try {
				response = await BaseClient.GetAsync(urlCertificado);

				var json = await response.Content.ReadAsStringAsync();

				if(string.IsNullOrEmpty(json) || json.Contains("error")) {
					return null;
				}
				else {
					var jsonObj = Newtonsoft.Json.Linq.JObject.Parse(json);
					var url = jsonObj.GetValue("url");
					return url.ToString();
				}
			}
			catch (Exception) {
				return null;
			}
		}
	}
}
