/*
 * Holds one update record that Newtonsoft.Json reads from JSON. Its id, number, news, comments and
 * date are all kept as strings under keys with the same names.
 */
using Newtonsoft.Json;

namespace RalsaRex.Models
{
    public class Actualizacion
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("numero")]
        public string numero { get; set; }

        [JsonProperty("novedades")]
        public string novedades { get; set; }

        [JsonProperty("comentarios")]
        public string comentarios { get; set; }

        [JsonProperty("fecha")]
        public string fecha { get; set; }
        
    }
}
