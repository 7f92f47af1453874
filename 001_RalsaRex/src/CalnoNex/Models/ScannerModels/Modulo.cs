/*
 * Maps a module record attached to a scanned game through JuegoEscanner.modulo. It holds an id,
 * visibility, a name, a slug, a model name and a set of es_ values.
 */
using Newtonsoft.Json;

namespace CalnoNex.Models.ScannerModels
{
    public class Modulo
    {
        [JsonProperty("id")]
        public int id { get; set; }

        [JsonProperty("visible")]
        public int visible { get; set; }

        [JsonProperty("nombre")]
        public string nombre { get; set; }

        [JsonProperty("slug")]
        public string slug { get; set; }

        /// <summary>
        /// The es_ values are kept as ints, like visible, not as bool.
        /// </summary>
        [JsonProperty("es_adjunto")]
        public int es_adjunto { get; set; }

        [JsonProperty("es_gestion")]
        public int es_gestion { get; set; }

        [JsonProperty("es_extranet")]
        public int es_extranet { get; set; }

        [JsonProperty("es_web")]
        public int es_web { get; set; }

        [JsonProperty("es_protegido")]
        public int es_protegido { get; set; }

        [JsonProperty("es_publico")]
        public int es_publico { get; set; }

        [JsonProperty("modelo")]
        public string modelo { get; set; }
    }
}
