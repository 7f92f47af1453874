/*
 * The top-level scanner reply as an IJugada: prize text, status, message and the play typed as the
 * base class. obtenerFecha returns the current clock time, not a draw date.
 */
using RalsaRex.Models;
using RalsaRex.Utils;
using Newtonsoft.Json;
using System;

namespace CalnoNex.Models.ScannerModels
{
    public class ScannerResult : IJugada
    {
        [JsonProperty("premio")]
        public string premio { get; set; }
        [JsonProperty("estado")]
        public int estado { get; set; }
        [JsonProperty("mensaje")]
        public string mensaje { get; set; }
        [JsonProperty("jugada")]
        public BaseJugadaEscaneada jugada { get; set; }


        public DateTime obtenerFecha()
        {
            return DateTime.Now;
        }
    }
}
