/*
 * Describes the game inside a play's detail and each draw. Its name and image feed the game
 * summary, and its id decides number padding.
 */
using RalsaRex.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalnoNex.Models.ScannerModels
{
    public class JuegoEscanner
    {
        /// <summary>
        /// Properties without JsonProperty are matched to JSON keys by name. The ints are nullable,
        /// so a missing or null id arrives as null, which ComprobarNumeros treats as not 11.
        /// </summary>
        public int? id { get; set; }
        public int? selae { get; set; }
        public int? visible { get; set; }
        public string nombre { get; set; }
        public string slug { get; set; }
        public string hora_sorteo { get; set; }
        public string hora_limite_sorteo { get; set; }
        public int? tiene_bote { get; set; }
        public IList<string> dias_sorteos { get; set; }
        public int? tipo_juego { get; set; }
        public string precio { get; set; }
        public object pagina_id { get; set; }
        public string imagen { get; set; }
        public Modulo modulo { get; set; }

        [JsonProperty("millon")]
        public ElMillon Millon { get; set; }
        [JsonProperty("reintegro")]
        public string reintegro { get; set; }
        [JsonProperty("joker")]
        public string joker { get; set; }
    }
}
