/*
 * Thin wrappers over Newtonsoft.Json: one serializer that writes compact text without null-valued
 * members, and deserializers into the app's model types. Each deserializer passes the string
 * straight to JsonConvert. Malformed input therefore throws a Newtonsoft JsonException, and the
 * JSON literal null returns null. None of the wrappers catch or log errors, so callers must handle
 * failures.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RalsaRex.Utils
{
    public class JSON
    {
        //Esta funcion pasa de objeto a String
        public static String SerializeJSON(object data)
        {
            // Ignoring nulls drops unset members from the output. For example, a Boletos whose
            // Creado_el is null produces no "Creado_el" key at all.
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
            };
            return JsonConvert.SerializeObject(data, Formatting.None, settings);
        }

        //Esta funcion pasa de String a Objeto
        public static object DeserializeJSON(string data)
        {
            // With no target type, the result is a JObject, a JArray or a primitive value, so
            // callers must cast or inspect it.
            return JsonConvert.DeserializeObject(data);
        }

        public static RalsaRex.Models.Boletos DeserializeBoletoJSON(string data)
        {
            return JsonConvert.DeserializeObject<RalsaRex.Models.Boletos>(data);
        }

        public static List<RalsaRex.Models.Juegos> DeserializeSorteosJSON(string data)
        {
            return JsonConvert.DeserializeObject<List<RalsaRex.Models.Juegos>>(data);
        }

        public static List<RalsaRex.Models.Movimientos> DeserializeMovimientosSON(string data)
        {
            return JsonConvert.DeserializeObject<List<RalsaRex.Models.Movimientos>>(data);
        }

        public static List<RalsaRex.Models.Resultados> DeserializeResultadosSON(string data)
        {
            return JsonConvert.DeserializeObject<List<RalsaRex.Models.Resultados>>(data);
        }

        public static List<CalnoNex.Models.IJugada> DeserializeJugadasSON(string data)
        {
            return JsonConvert.DeserializeObject<List<CalnoNex.Models.IJugada>>(data);
        }

        public static RalsaRex.Models.Usuario DeserializeUsuarioLoginJSON(string data)
        {
            return JsonConvert.DeserializeObject<RalsaRex.Models.Usuario>(data);
        }

        public static RalsaRex.Models.UserInfo DeserializeUserInfoJSON(string data)
        {
            return JsonConvert.DeserializeObject<RalsaRex.Models.UserInfo>(data);
        }

        public static CalnoNex.Models.JugadaEscaneada DeserializeJugadaEscaneadaJSON(string data)
        {
            // Reads a JugadaEscaneada directly. JugadaLoteriaNacional.ConvertirJugadaEscaneada
            // produces the same type from a lottery scan.
            return JsonConvert.DeserializeObject<CalnoNex.Models.JugadaEscaneada>(data);
        }

        public static CalnoNex.Models.JugadaPenya DeserializeJugadaPenyaJSON(string data)
        {
            return JsonConvert.DeserializeObject<CalnoNex.Models.JugadaPenya>(data);
        }

        public static RalsaRex.Models.Cliente DeserializeClienteJSON(string data)
        {
            return JsonConvert.DeserializeObject<RalsaRex.Models.Cliente>(data);
        }
    }
}
