/*
 * Sends data to the Intercom API: a user message, a new contact and a tag assignment, each posted
 * as UTF-8 JSON to a path under Constants.INTERCOM_API_URL. BaseClient picks the Authorization
 * token by Constants.Entorno and builds a new client on every read. The methods report failure
 * differently: NuevoMensaje gives nothing back, NuevoLead returns an empty id and AsignarTag
 * returns false.
 */
using RalsaRex.Enums;
using RalsaRex.Models;
using RalsaRex.Utils;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ModernHttpClient;


namespace RalsaRex.Services
{
    public class IntercomService:IIntercomService
    {
       
        public HttpClient BaseClient
        {
            get
            {
                // Desarrollo and Local share the development token; only Produccion uses the
                // production one.
                string token="";
                switch (Constants.Entorno)
                {
                    case Plataforma.Desarrollo:
                    case Plataforma.Local:
                        token = Constants.TokenIntercomDesarrollo;
                        break;
                    case Plataforma.Produccion:
                        token = Constants.TokenIntercomProduccion;
                        break;
                    // No environment selected throws here, outside the callers' try blocks, so it
                    // reaches the caller of NuevoMensaje, NuevoLead or AsignarTag.
                    default:
                        throw new Exception("No hay entorno seleccionado");
                }
                var client = new HttpClient(new NativeMessageHandler());
                client.DefaultRequestHeaders.Add("Authorization", token);
                client.DefaultRequestHeaders.Add("Accept", "application/json");
                return client;
            }
        }
        public async Task NuevoMensaje(string body)
        {
            // The body is serialized before the try, so a null Constants.user throws straight to
            // the caller.
            var content = new StringContent(JsonConvert.SerializeObject(new NuevoMensajeObjeto (Constants.user.cliente_id,"user",body)), Encoding.UTF8, "application/json");
            try
            {
                // BaseClient is read inside this try, so any exception from building the client,
                // including an unset Entorno, is swallowed here along with a non-success status.
                HttpResponseMessage response = await BaseClient.PostAsync(Constants.INTERCOM_API_URL + "messages", content);
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
            }
        }
        public async Task<string> NuevoLead(ContactoMovil contacto)
        {
            var customAttributes = new CustomAttributes(Constants.cliente.nombre, Constants.cliente.embajador);
            // Built outside the try from Constants.cliente and contacto. The name joins Nombre and
            // Apellidos with one space, so "N" and "A" give "N A", and a null Apellidos gives "N
            // ".
            var content = new StringContent(JsonConvert.SerializeObject(new Contact(contacto.Telefono, contacto.Email, contacto.Nombre +" "+contacto.Apellidos, customAttributes)), Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage response = await BaseClient.PostAsync(Constants.INTERCOM_API_URL + "contacts", content);
                response.EnsureSuccessStatusCode();
                var responseString = await response.Content.ReadAsStringAsync();
                // On success this returns the id field of the created contact; the catch returns
                // an empty string instead.
                return JsonConvert.DeserializeObject<IntercomUsers>(responseString).id;
            }
            catch (Exception ex) { return ""; };
        }
        public async Task<Boolean> AsignarTag(Tags tag)
        {
            var content = new StringContent(JsonConvert.SerializeObject(tag), Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage response = await BaseClient.PostAsync(Constants.INTERCOM_API_URL + "tags", content);
                response.EnsureSuccessStatusCode();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }
    }
}
