/*
 * The jugada detail of a scanner reply: draws, game, bets, joker, reintegro, clave and an optional
 * price. BaseJugadaEscaneada reads the first draw for the winning numbers, pads the bet numbers by
 * juego.id, and JugadaPrimitiva copies joker and reintegro onto the ticket.
 */
using RalsaRex.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalnoNex.Models.ScannerModels
{
    public class DetallesJugada
    {
        [JsonProperty("sorteos")]
        public IList<Sorteo> sorteos { get; set; }

        [JsonProperty("juego")]
        public JuegoEscanner juego { get; set; }

        [JsonProperty("pleno_15")]
        public List<string> pleno_15 { get; set; }

        [JsonProperty("joker")]
        public string joker { get; set; }

        [JsonProperty("reintegro")]
        public string reintegro { get; set; }

        [JsonProperty("clave")]
        public string clave { get; set; }

        [JsonProperty("apuestas")]
        public IList<Apuesta> apuestas { get; set; }

        [JsonProperty("precio")]
        public double? precio { get; set; }
    }
}
