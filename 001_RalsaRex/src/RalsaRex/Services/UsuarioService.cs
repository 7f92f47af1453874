/*
 * Wraps the account, ticket, friend, promotion and social-login calls of a REST API behind async
 * methods that build a form or JSON body, send it, and turn the reply into models, strings or
 * success flags. Most account-scoped endpoints are built from the API base URL plus the current
 * user's cliente_id read from shared Constants, so a logged-in user must be stored there before
 * those methods are called. Login, registration, password recovery and token exchange go through
 * BaseConnection, while the per-user calls go through BaseClient. Failures are caught inside each
 * method and come back as null, false, an empty object or an error-carrying Usuario instead of
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using RalsaRex.Models;
using Newtonsoft.Json;
using RalsaRex.Utils;
using System.Text;
using CalnoNex.Models;
using Newtonsoft.Json.Linq;

namespace RalsaRex.Services
{
	/// <summary>
	/// Every method reads Constants or ApiUtils at call time, so changing the stored user or the
	/// API base URL takes effect on the next request without recreating the service.
	/// </summary>
	public class UsuarioService : BaseService, IUsuarioService
	{
		/// <summary>
		/// Returns the deserialized user on success, null for an empty body, and a Usuario with
		/// cliente_id "-1" plus the exception text only when the failed reply was a gateway
		/// timeout.
		/// </summary>
		public async Task<Usuario> IniciarSesion(string email, string password)
		{
			var values = new Dictionary<string, string>
			{
				{ "login", email },
				{ "password", password },
				{ "player_id", Constants.PLAYER_ID }
			};

			var content = new FormUrlEncodedContent(values);
			// Starts as a fresh message whose StatusCode defaults to OK, so if PostAsync itself
			// throws the catch sees OK rather than GatewayTimeout and returns null.
			HttpResponseMessage response = new HttpResponseMessage();

			try {
				response = await BaseConnection.PostAsync (ApiUtils.ObtenerApiUrl() + "login?", content);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				if (String.IsNullOrEmpty (responseString))
					return null;
				return JsonConvert.DeserializeObject<Usuario> (responseString);
			} catch (Exception ex) {
				if (response.StatusCode == HttpStatusCode.GatewayTimeout)
					return new Usuario { cliente_id = "-1", excepcion = ex.ToString() };
				else
					return null;
			}
		}
		/// <summary>
		/// Same form post as the email login but with the social access token; every failure,
		/// timeout included, returns null.
		/// </summary>
		public async Task<Usuario> IniciarSesionFB(string tokenFB)
		{
			var values = new Dictionary<string, string>
			{
				{ "access_token", tokenFB },
				{ "player_id", Constants.PLAYER_ID }
			};

			var content = new FormUrlEncodedContent(values);
			HttpResponseMessage response = new HttpResponseMessage();

			try {
				response = await BaseConnection.PostAsync (ApiUtils.ObtenerApiUrl() + "facebook?", content);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				if (String.IsNullOrEmpty (responseString))
					return null;
				return JsonConvert.DeserializeObject<Usuario> (responseString);
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Deletes the current person record and reduces the outcome to a flag; a missing
		/// Constants.user also ends in false because the URL is built inside the try.
		/// </summary>
		public async Task<bool> BorrarCliente()
		{
			try {
				var response = await BaseClient.DeleteAsync (ApiUtils.ObtenerApiUrl() + "personas/"+ Constants.user.cliente_id);
				response.EnsureSuccessStatusCode ();
				return true;
			} catch (Exception ex) {
				return false;
			}
		}
		/// <summary>
		/// On failure every path returns a Usuario with cliente_id "-1" and a user-facing message
		/// in excepcion, so callers tell success from failure by that id rather than by null.
		/// </summary>
		public async Task<Usuario> Registro(string nombre, string email, string password)
		{
			var values = new Dictionary<string, string>
			{
				{ "nombre", nombre },
				{ "email", email },
				{ "password", password },
				{ "player_id", Constants.PLAYER_ID }
			};

			var content = new FormUrlEncodedContent(values);
			// If the request never produces a response, this default message keeps StatusCode at
			// OK, none of the checks below match and the generic message is returned.
			HttpResponseMessage response = new HttpResponseMessage();

			try {
				response = await BaseConnection.PostAsync (ApiUtils.ObtenerApiUrl() + "registro?", content);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				if (String.IsNullOrEmpty (responseString))
					return null;
				return JsonConvert.DeserializeObject<Usuario> (responseString);
			} catch (Exception ex)
			{
				if (response.StatusCode == HttpStatusCode.GatewayTimeout)
					return new Usuario { cliente_id = "-1", excepcion = "Servidor colapsado, vuelve a intentarlo más tarde"};

				// The server uses non-standard status codes here; HttpStatusCode has no named
				// member for them, so ToString yields the bare number and the comparison is done
				// on that text.
				if (response.StatusCode.ToString () == "498") {
					return new Usuario { cliente_id = "-1", excepcion = "El email es obligatorio para poder registrarse" };
				}
				if (response.StatusCode.ToString () == "495") {
					return new Usuario { cliente_id = "-1", excepcion = "El password es obligatorio para poder registrarse" };
				}
				if (response.StatusCode.ToString () == "496") {
					return new Usuario { cliente_id = "-1", excepcion = "El email ya está registrado" };
				}
				if (response.StatusCode.ToString () == "497") {
					return new Usuario { cliente_id = "-1", excepcion = "El formato del email es incorrecto" };
				}
				if (response.StatusCode.ToString () == "499") {
					return new Usuario { cliente_id = "-1", excepcion = "El nombre es obligatorio para poder registrarse" };
				}

				return new Usuario { cliente_id = "-1", excepcion = "Se ha producido un error"};
			}
		}
		/// <summary>
		/// Sends only the device player_id, through BaseClient; any non-success status or exception
		/// gives false.
		/// </summary>
		public async Task<bool> Logout()
		{
			var dictionary = new Dictionary<string, string>
			{
				{ "player_id", Constants.PLAYER_ID }
			};
			var content = new FormUrlEncodedContent(dictionary);
			try {
				var response = await BaseClient.PostAsync (ApiUtils.ObtenerApiUrl() + "logout?", content);
				response.EnsureSuccessStatusCode ();

				return true;
			} catch (Exception ex) {
				return false;
			}
		}
		/// <summary>
		/// Returns true once the server accepts the email with a success status; the body is not
		/// read.
		/// </summary>
		public async Task<bool> RecuperarPassword(string email)
		{
			var values = new Dictionary<string, string>
			{
				{ "email", email },
			};

			var content = new FormUrlEncodedContent(values);
			try {
				var response = await BaseConnection.PostAsync (ApiUtils.ObtenerApiUrl() + "recuperar-password?", content);
				response.EnsureSuccessStatusCode ();

				return true;
			} catch (Exception ex) {
				return false;
			}
		}
		/// <summary>
		/// Accepts only an exact 200 OK; any other status, including other 2xx codes, and any
		/// exception return null.
		/// </summary>
		public async Task<Cliente> GetClientData()
		{
			var url = ApiUtils.ObtenerApiUrl();

			url = url + "personas/" + Constants.user.cliente_id;
			try {
				var response = await BaseClient.GetAsync (url);
				if (response.StatusCode == HttpStatusCode.OK) {
					var responseString = await response.Content.ReadAsStringAsync ();
					if (String.IsNullOrEmpty (responseString))
						return null;
					return JsonConvert.DeserializeObject<Cliente> (responseString);
				} else {
					return null;
				}
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Fetches up to 100 plays for the current user, converts each through
		/// JuegoUtils.obtenerBoleto and keeps only those whose JuegoId is in the fixed set tested
		/// below.
		/// </summary>
		public async Task <List<Boletos>> ObtenerBoletos()
		{
			var ListBoletos = new List<Boletos> ();
			try {
				var response = await BaseClient.GetAsync (ApiUtils.ObtenerApiUrl() + "personas/"+Constants.user.cliente_id+ "/jugadas?limit=100");
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				ListBoletos = new List <Boletos> ();
				var boletosServidor = JsonConvert.DeserializeObject<List <Boletos>> (responseString);
				// Both shared lists are reset to empty only after the reply has deserialized, so a
				// failed call leaves the previous lists untouched.
				Constants.listaLluviaMillones = new List<ElMillon> ();
				Constants.listaElMillon = new List<ElMillon>();

				foreach (var boleto in boletosServidor) {
					// Conversion runs for every ticket, including those then dropped by the game
					// filter, so any side effects of obtenerBoleto happen for all of them.
					Boletos boletoConvertido = JuegoUtils.obtenerBoleto (boleto);
					if (boleto.JuegoId == 1 || boleto.JuegoId == 3 || boleto.JuegoId == 4 || boleto.JuegoId == 5 || boleto.JuegoId == 6 || boleto.JuegoId == 7 || boleto.JuegoId == 8 || boleto.JuegoId == 11) {
						ListBoletos.Add (boletoConvertido);
					}
				}

				return ListBoletos;
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Fetches the last 40 account movements and rebuilds each as a display-only Movimientos
		/// carrying just the formatted date, title, concept and euro amounts.
		/// </summary>
		public async Task<List <Movimientos>> ObtenerMovimientos()
		{
			List <Movimientos> movimientosList = new List <Movimientos> ();

			try {
				var response = await BaseClient.GetAsync (ApiUtils.ObtenerApiUrl() + "personas/"+Constants.user.cliente_id+ "/movimientos?limit=" + 40);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				List <Movimientos> movimientosServidor = JsonConvert.DeserializeObject<List <Movimientos>> (responseString);

				foreach (Movimientos movimientos in movimientosServidor) {

					// The title is picked from case-sensitive keywords in the server's Concepto
					// before Concepto is overwritten below; if none match, tituloPedido keeps
					// whatever the server sent.
					if (movimientos.Concepto.Contains ("premio")) {
						movimientos.tituloPedido = "Premio";
					} else if (movimientos.Concepto.Contains ("Pago")) {
						movimientos.tituloPedido = "Pago";
					} else if (movimientos.Concepto.Contains ("Ingreso")) {
						movimientos.tituloPedido = "Ingreso";
					} else if (movimientos.Concepto.Contains ("Transferencia")) {
						movimientos.tituloPedido = "Cobro";
					}

					movimientos.saldoEuro = movimientos.SaldoTotal + " €";
					movimientos.importeEuro = movimientos.Importe + " €";
					// Replaces the raw concept with the text mapped from TipoMovimiento; this must
					// stay after the keyword checks, which read the original text.
					movimientos.Concepto = OperacionesMovimientos.ObtenerOperacionesMovimientos (movimientos.TipoMovimiento);
					// Reorders a timestamp shaped yyyy-MM-dd?HH:mm... into dd/MM/yy - HH:mm by
					// fixed offsets; a shorter value throws and the whole method returns null.
					movimientos.Fecha = movimientos.Fecha.Substring (8, 2) + "/" + movimientos.Fecha.Substring (5, 2) + "/" + movimientos.Fecha.Substring (2, 2) + " - " + movimientos.Fecha.Substring (11, 5);
					movimientosList.Add (new Movimientos {
						tituloPedido = movimientos.Fecha + " | " + movimientos.tituloPedido,
						Fecha = movimientos.Fecha,
						Concepto = movimientos.Concepto,
						saldoEuro = movimientos.saldoEuro,
						importeEuro =movimientos.importeEuro
					});
				}

				return movimientosList;
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Posts the amount as text and the bank account number as a form; success is judged only
		/// by the status code.
		/// </summary>
		public async Task<bool> CobrarPremio(int importe, string cuenta)
		{
			var url = ApiUtils.ObtenerApiUrl();

			url = url + "personas/" + Constants.user.cliente_id + "/cobro";

			var jsonObject = new Dictionary<string, string>
			{
				{ "importe", importe.ToString() },
				{ "numero_cuenta_bancaria", cuenta }
			};

			var content = new FormUrlEncodedContent(jsonObject);

			try {
				var response = await BaseClient.PostAsync(url, content);
				response.EnsureSuccessStatusCode ();

				return true;
			} catch (Exception ex) {
				return false;
			}
		}
		/// <summary>
		/// Returns the status code name such as "OK" on success, the status text of a failed reply,
		/// or null when no reply arrived.
		/// </summary>
		public async Task<string> ModificarDatosPersonales (string nombre, string apellido1, string apellido2, string dni, string fecha, string movil, string email, string password, string numero_cuenta_bancaria, string direccion, string localidad, string provincia, string codigo_postal)
		{
			// An unchanged identity number or email is sent as an empty string, so only edited
			// values reach the server; this reads Constants.cliente outside the try, so a missing
			// cliente reaches the caller as an exception.
			if (dni == Constants.cliente.identificacion)
				dni = "";
			if (email == Constants.cliente.email)
				email = "";

			var fechaNacimiento = "";
			// Turns dd/MM/yyyy into yyyy-MM-dd by picking characters 6 to 9, 3 to 4 and 0 to 1;
			// any non-empty value shorter than ten characters throws before the request is sent.
			if(fecha.Length > 0)
				fechaNacimiento = fecha [6].ToString () + fecha [7].ToString () + fecha [8].ToString () + fecha [9].ToString () + "-" + fecha [3].ToString () + fecha [4].ToString () + "-" + fecha [0].ToString () + fecha [1].ToString ();

			var values = new Dictionary<string, string> {
				{ "email", email },
				{ "telefono", movil },
				{ "nombre", nombre },
				{ "apellido_1", apellido1 },
				{ "apellido_2", apellido2 },
				{ "direccion", direccion },
				{ "codigo_postal", codigo_postal },
				{ "ciudad", localidad },
				{ "provincia", provincia },
				{ "pais", "" },
				{ "password", password},
				{ "password_confirmation", password},
				{ "fecha_nacimiento", fechaNacimiento },
				{ "identificacion", dni },
				{ "numero_cuenta_bancaria", numero_cuenta_bancaria }
			};
			HttpResponseMessage response = null;
			var content = new FormUrlEncodedContent(values);

			try {
				response = await BaseClient.PutAsync (ApiUtils.ObtenerApiUrl() + "personas/" + Constants.user.cliente_id, content);
				response.EnsureSuccessStatusCode ();

				return response.StatusCode.ToString();
			} catch (Exception ex) {
				return response != null ? response.StatusCode.ToString() : null;
			}
		}
		/// <summary>
		/// With actualizaPublica false it simply reads the play; with true it posts the public flag
		/// to the share endpoint and reads the updated play from that reply.
		/// </summary>
		public async Task<Boletos> ObtenerBoletoPorID(string ID, bool compartir, bool actualizaPublica)
		{
			HttpResponseMessage response = null;
			try {
				if (actualizaPublica == false) {
					response = await BaseClient.GetAsync (ApiUtils.ObtenerApiUrl() + "jugadas/" + ID);
				} else {
					string compartirVar = "";

					// The flag travels as the JSON string "1" or "0", not as a boolean.
					if (compartir) {
						compartirVar = "1";
					} else {
						compartirVar = "0";
					}

					var stringContent = new StringContent ("{\"publica\":\"" + compartirVar + "\"}", Encoding.UTF8, "application/json");

					response = await BaseClient.PostAsync (ApiUtils.ObtenerApiUrl() + "personas/"+Constants.user.cliente_id+"/jugadas/" + ID + "/compartir", stringContent);
				}
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				var auxBoleto = JsonConvert.DeserializeObject <Boletos> (responseString);

				Boletos boletoConvertido = JuegoUtils.obtenerBoleto (auxBoleto);
				// Same game filter as ObtenerBoletos; plays from other games, like any failure,
				// come back as an empty Boletos rather than null, so callers must inspect its
				// fields.
				if (auxBoleto.JuegoId == 1 || auxBoleto.JuegoId == 3 || auxBoleto.JuegoId == 4 || auxBoleto.JuegoId == 5 || auxBoleto.JuegoId == 6 || auxBoleto.JuegoId == 7 || auxBoleto.JuegoId == 8 || auxBoleto.JuegoId == 11) {
					return boletoConvertido;
				} else {
					return new Boletos ();
				}
			} catch (Exception ex) {
				return new Boletos();
			}
		}
		/// <summary>
		/// Reads the advanced check view of one ticket and converts it with no game filter;
		/// failures yield an empty Boletos.
		/// </summary>
		public async Task<Boletos> ObtenerBoletoComprobadorAvanzado(string ticketId)
		{
			try {
				var response = await BaseClient.GetAsync (ApiUtils.ObtenerApiUrl() + "jugadas/" + ticketId + "/avanzado");
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				return JuegoUtils.obtenerBoleto (JsonConvert.DeserializeObject <Boletos> (responseString));
			} catch (Exception ex) {
				return new Boletos();
			}
		}
		/// <summary>
		/// Loads up to 50 friends, joins first name with whichever surnames are present, resets the
		/// display image and invitation flag, and drops the entry whose ClienteId matches the
		/// current user.
		/// </summary>
		public async Task<List <Amigos>> ObtenerAmigos ()
		{
			try {
				var response = await BaseClient.GetAsync (ApiUtils.ObtenerApiUrl() + "personas/"+Constants.user.cliente_id+ "/amigos?limit=50");
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();

				var listaAmigos = new List<Amigos>();

				var listaAmigosFenraNex = JsonConvert.DeserializeObject<List<Amigos>> (responseString);

				foreach (var amigoFenraNex in listaAmigosFenraNex) {
					if (amigoFenraNex.Apellido != null)
						amigoFenraNex.Nombre = amigoFenraNex.Nombre + " " + amigoFenraNex.Apellido;
					if (amigoFenraNex.Apellido2 != null)
						amigoFenraNex.Nombre = amigoFenraNex.Nombre + " " + amigoFenraNex.Apellido2;

					amigoFenraNex.Imagen = "circuloblanco_azul.png";
					// Starting each friend as not invited gives CompartirConAmigos a clean
					// selection state to read later.
					amigoFenraNex.Invitado = false;

					if (amigoFenraNex.ClienteId.ToString () != Constants.user.cliente_id)
						listaAmigos.Add (amigoFenraNex);
				}

				return listaAmigos;
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Only friends flagged Invitado are sent; their ids become one comma-separated string, so
		/// friends 12 and 40 give {"ids":"12,40"}, and with none selected the request still goes
		/// out with an empty ids string.
		/// </summary>
		public async Task<bool> CompartirConAmigos (int id, List <Amigos> amigos)
		{
			try {
				var ids = new List<int> ();
				foreach (var amigo in amigos) {
					if (amigo.Invitado == true) {
						ids.Add (amigo.ClienteId);
					}
				}

				var idsTexto = string.Join (",", ids.ToArray ());

				var stringContent = new StringContent ("{\"ids\":\""+idsTexto+"\"}", Encoding.UTF8, "application/json");

				var response = await BaseClient.PostAsync (ApiUtils.ObtenerApiUrl() + "personas/"+Constants.user.cliente_id+"/jugadas/"+id+"/compartir", stringContent);
				response.EnsureSuccessStatusCode ();

				return true;
			} catch (Exception ex) {
				return false;
			}
		}
		/// <summary>
		/// Shares one play with a single friend and marks it public in the same request; the reply
		/// body is read but not used.
		/// </summary>
		public async Task<bool> CompartirConAmigoPorID (int id, int amigoID)
		{
			try {
				var stringContent = new StringContent ("{\"ids\":\""+amigoID+"\", \"publica\":\"1\"}", Encoding.UTF8, "application/json");

				var response = await BaseClient.PostAsync (ApiUtils.ObtenerApiUrl() + "personas/"+Constants.user.cliente_id+"/jugadas/"+id+"/compartir", stringContent);
				response.EnsureSuccessStatusCode ();

				var responseString = await response.Content.ReadAsStringAsync ();

				return true;
			} catch (Exception ex) {
				return false;
			}
		}
		/// <summary>
		/// Deletes the invitation by its id; any non-success status gives false.
		/// </summary>
		public async Task<bool> EliminarInvitacionJugada (int id)
		{
			try {
				var response = await BaseClient.DeleteAsync (ApiUtils.ObtenerApiUrl() + "invitaciones/"+id);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();

				return true;
			} catch (Exception ex) {
				return false;
			}
		}
		/// <summary>
		/// Convert.ToInt32 maps true to 1 and false to 0, which is sent as the JSON string "1" or
		/// "0".
		/// </summary>
		public async Task<bool> AceptarInvitacionJugada (string id, bool aceptada)
		{
			try {
				int value = Convert.ToInt32 (aceptada);
				var stringContent = new StringContent ("{\"aceptada\":\""+value+"\"}", Encoding.UTF8, "application/json");

				var response = await BaseClient.PutAsync (ApiUtils.ObtenerApiUrl() + "invitaciones/"+id, stringContent);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();

				return true;
			} catch (Exception ex) {
				return false;
			}
		}
		/// <summary>
		/// Returns "OK" for a 200 reply; for any other status the body is expected to be a JSON
		/// string literal holding the error message, and a body that is not one makes the
		/// deserialization throw and the method return null.
		/// </summary>
		public async Task<String> Promociones (string codigo)
		{
			HttpResponseMessage response = null;
			string PromoErrorMessage = null;
			try {
				var stringContent = new StringContent ("{\"codigo\":\""+codigo+"\"}", Encoding.UTF8, "application/json");

				response = await BaseClient.PostAsync (ApiUtils.ObtenerApiUrl() + "personas/" + Constants.user.cliente_id + "/descuento", stringContent);
				if (response.StatusCode == HttpStatusCode.OK) {
					PromoErrorMessage = "OK";
				} else {
					PromoErrorMessage = await response.Content.ReadAsStringAsync ();
					PromoErrorMessage = JsonConvert.DeserializeObject<String> (PromoErrorMessage);
				}

				return PromoErrorMessage;
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Pages through a play's invitations with limit and offset; unlike most methods here, a
		/// failure returns an empty list rather than null.
		/// </summary>
		public async Task<List <Compartir>> ObtenerInvitaciones (int id, int limit, int offset)
		{
			try {
				var response = await BaseClient.GetAsync (ApiUtils.ObtenerApiUrl() + "jugadas/"+id+ "/invitaciones?limit="+limit+"&offset="+offset);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject<List <Compartir>> (responseString);
			} catch (Exception ex) {
				return new List <Compartir>();
			}
		}
		/// <summary>
		/// Subscribes to a play by posting its id as a JSON string; the body is read but ignored.
		/// </summary>
		public async Task <bool> AbonarseJugada (int JugadaId)
		{
			try {
			var stringContent = new StringContent ("{\"jugada_id\":\""+JugadaId+"\"}", Encoding.UTF8, "application/json");

				var response = await BaseClient.PostAsync (ApiUtils.ObtenerApiUrl() + "abonos", stringContent);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();

				return true;
			} catch (Exception ex) {
				return false;
			}
		}
		/// <summary>
		/// Removes a subscription by its own id, not the play id.
		/// </summary>
		public async Task <bool> DesabonarseJugada (int AbonoID)
		{
			try {
				var response = await BaseClient.DeleteAsync (ApiUtils.ObtenerApiUrl() + "abonos/"+AbonoID);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();

				return true;
			} catch (Exception ex) {
				return false;
			}
		}
		/// <summary>
		/// Posts with no body to the validation endpoint; success is the status code alone.
		/// </summary>
		public async Task<bool> Validacion()
		{
			var url = ApiUtils.ObtenerApiUrl();

			url = url + "personas/" + Constants.user.cliente_id + "/validacion";

			try {
				var response = await BaseClient.PostAsync(url, null);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				return true;
			} catch (Exception ex) {
				return false;
			}
		}
		/// <summary>
		/// Returns the deserialized participations, or null on any failure or non-success status.
		/// </summary>
		public async Task<List <JugadaPenya>> ObtenerParticipaciones()
		{
			var url = ApiUtils.ObtenerApiUrl();

			url = url + "personas/" + Constants.user.cliente_id + "/participaciones";

			try {
				var response = await BaseClient.GetAsync (url);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				return JsonConvert.DeserializeObject<List <JugadaPenya>> (responseString);
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Performs an OAuth 2.0 authorization-code exchange against the Google token endpoint and
		/// returns only access_token, which LoginGoogle then sends to the API.
		/// </summary>
		public async Task<string> GetGoogleAccessToken (string codeAuth, string client_id)
		{
			var dictionary = new Dictionary<string,string>
			{
				{ "code", codeAuth},
				{ "client_id", client_id},
				{ "client_secret", Constants.google_client_secret },
				{ "redirect_uri", "https://api.lottery-shop.example/auth/google/callback/"},
				{ "grant_type", "authorization_code" }
			};
			var content = new FormUrlEncodedContent(dictionary);
			HttpResponseMessage response = new HttpResponseMessage();

			try {
				response = await BaseConnection.PostAsync (Constants.google_token_uri, content);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				if (String.IsNullOrEmpty (responseString))
					return null;
				var json = JObject.Parse (responseString);
				// If the reply lacks access_token, GetValue returns null, ToString throws, and the
				// catch turns that into a null result.
				return json.GetValue("access_token").ToString();
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Same form post as the Facebook login, using the Google access token obtained by
		/// GetGoogleAccessToken.
		/// </summary>
		public async Task<Usuario> LoginGoogle(string tokenGoogle)
		{
			var values = new Dictionary<string, string>
			{
				{ "access_token", tokenGoogle },
				{ "player_id", Constants.PLAYER_ID }
			};

			var content = new FormUrlEncodedContent(values);
			HttpResponseMessage response = new HttpResponseMessage();

			try {
				response = await BaseConnection.PostAsync (ApiUtils.ObtenerApiUrl() + "google?", content);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync();
				if (String.IsNullOrEmpty (responseString))
					return null;
				return JsonConvert.DeserializeObject<Usuario> (responseString);
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Asks the server to send a PIN to the given phone and returns the raw reply body, or null
		/// when it is empty or the call fails.
		/// </summary>
		public async Task<string> SendSMS(string telefono)
		{
			var values = new Dictionary<string, string>
			{
				{ "telefono", telefono }
			};
			var content = new FormUrlEncodedContent(values);
			HttpResponseMessage response = new HttpResponseMessage();

			try {
				response = await BaseClient.PostAsync (ApiUtils.ObtenerApiUrl() + "personas/"+ Constants.user.cliente_id +"/pin", content);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				if (String.IsNullOrEmpty (responseString))
					return null;
				return responseString;
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Checks the PIN as a query parameter and returns the raw reply body for the caller to
		/// interpret.
		/// </summary>
		public async Task<string> ValidatePhone(string pinReceived)
		{
			HttpResponseMessage response = new HttpResponseMessage();

			try {
				response = await BaseClient.GetAsync (ApiUtils.ObtenerApiUrl() + "personas/"+ Constants.user.cliente_id +"/pin-valido?pin=" + pinReceived);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				if (String.IsNullOrEmpty (responseString))
					return null;
				return responseString;
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Searches ticket stock by ending digits and draw date sent as JSON strings; an empty
		/// reply or any failure gives null.
		/// </summary>
		public async Task<Stock> CheckStock(string numberToSearch, string dateDraw)
		{
			HttpResponseMessage response = new HttpResponseMessage();

			var stringContent = new StringContent ("{\"terminacion\":\""+ numberToSearch +"\", \"fechaSorteo\":\""+ dateDraw +"\"}", Encoding.UTF8, "application/json");

			try {
				response = await BaseClient.PostAsync (ApiUtils.ObtenerApiUrl() + "personas/"+ Constants.user.cliente_id +"/tickets/busqueda", stringContent);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				if (String.IsNullOrEmpty (responseString))
					return null;
				return JsonConvert.DeserializeObject<Stock> (responseString);
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Returns the fixed marker "saved" on success and null otherwise; the reply body is not
		/// read.
		/// </summary>
		public async Task<string> RegisterCall(string phoneNumber)
		{
			HttpResponseMessage response = new HttpResponseMessage();

			var stringContent = new StringContent ("{\"telefono\":\""+ phoneNumber +"\"}", Encoding.UTF8, "application/json");

			try {
				response = await BaseClient.PostAsync (ApiUtils.ObtenerApiUrl() + "personas/"+ Constants.user.cliente_id +"/registrarLlamada", stringContent);
				response.EnsureSuccessStatusCode ();

				return "saved";
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Apple authorization-code exchange; the redirect URI is derived from the API base URL by
		/// replacing its "v1/" segment with the Apple callback path.
		/// </summary>
		public async Task<string> GetAppleAccessToken (string codeAuth)
		{
			var dictionary = new Dictionary<string,string>
			{
				{ "code", codeAuth},
				{ "client_id", "YOUR_APPLE_SERVICE_ID"},
				{ "client_secret", Constants.apple_client_secret },
				{ "redirect_uri", ApiUtils.ObtenerApiUrl().Replace("v1/","auth/apple/callback")},
				{ "grant_type", "authorization_code" }
			};
			var content = new FormUrlEncodedContent(dictionary);
			HttpResponseMessage response = new HttpResponseMessage();

			try {
				response = await BaseConnection.PostAsync ("https://appleid.apple.com/auth/token", content);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync ();
				if (String.IsNullOrEmpty (responseString))
					return null;
				var json = JObject.Parse (responseString);
				return json.GetValue("access_token").ToString();
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Unlike the Facebook and Google logins, this sends the token and player_id as a JSON body
		/// to an endpoint without the trailing "?".
		/// </summary>
		public async Task<Usuario> LoginApple(string tokenApple)
		{
			var stringContent = new StringContent ("{\"access_token\":\""+ tokenApple +"\", \"player_id\":\"" + Constants.PLAYER_ID + "\"}", Encoding.UTF8, "application/json");

			HttpResponseMessage response = new HttpResponseMessage();

			try {
				response = await BaseConnection.PostAsync (ApiUtils.ObtenerApiUrl() + "apple", stringContent);
				response.EnsureSuccessStatusCode ();
				var responseString = await response.Content.ReadAsStringAsync();
				if (String.IsNullOrEmpty (responseString))
					return null;
				return JsonConvert.DeserializeObject<Usuario> (responseString);
			} catch (Exception ex) {
				return null;
			}
		}
		/// <summary>
		/// Unlike BorrarCliente, this skips EnsureSuccessStatusCode, so error replies are also
		/// reported: the result holds one entry mapping the numeric status to the body's JSON value
		/// as text.
		/// </summary>
		public async Task<Dictionary<int,string>> DeleteAccount()
		{
			HttpResponseMessage response = new HttpResponseMessage();

			try {
				response = await BaseClient.DeleteAsync (ApiUtils.ObtenerApiUrl() + "personas/"+ Constants.user.cliente_id);

				var responseString = await response.Content.ReadAsStringAsync ();
				var dict = new Dictionary<int,string>();

				// An empty body yields null even when the status was a success.
				if(!String.IsNullOrEmpty (responseString)){
					dict.Add((int)response.StatusCode, JsonConvert.DeserializeObject(responseString).ToString());
					return dict;
				}
				return null;
			} catch (Exception ex) {
				return null;
			}
		}
	}
}
