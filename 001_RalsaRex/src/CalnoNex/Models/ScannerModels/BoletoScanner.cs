/*
 * Maps the ticket part of a scanner reply: its game, draw date text, draw count, bets, auxiliary
 * values and price, with nested types for the game and the auxiliary values. BaseJugadaEscaneada
 * reads juego.id, fecha, precio and apuestas.Count from here, along with the game's name, image
 * and price text.
 */
using RalsaRex.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalnoNex.Models.ScannerModels
{
    public class BoletoScanner
    {
        [JsonProperty("juego")]
        public JuegBoletoScanner juego { get; set; }

        [JsonProperty("fecha")]
        public string fecha { get; set; }

        [JsonProperty("numero_sorteos")]
        public string numero_sorteos { get; set; }

        [JsonProperty("apuestas")]
        public IList<Apuesta> apuestas { get; set; }

        [JsonProperty("valores_auxiliares")]
        public ValoresAuxiliaresBoleto valores_auxiliares { get; set; }

        /// <summary>
        /// A double: ObtenerJuego truncates it to int, while Boletos.Precio keeps the full value.
        /// </summary>
        [JsonProperty("precio")]
        public double precio { get; set; }
        public class ValoresAuxiliaresBoleto
        {
            [JsonProperty("reintegro")]
            public string reintegro { get; set; }

            [JsonProperty("joker")]
            public string joker { get; set; }
        }

        public class JuegBoletoScanner
        {
            [JsonProperty("id")]
            public int id { get; set; }
            /// <summary>
            /// Id has no JsonProperty and a non-public setter, so Newtonsoft does not fill it; the
            /// JSON "id" goes to id above.
            /// </summary>
            public int Id { get; internal set; }

            [JsonProperty("selae")]
            public int selae { get; set; }

            [JsonProperty("visible")]
            public int visible { get; set; }

            [JsonProperty("nombre")]
            public string nombre { get; set; }

            [JsonProperty("slug")]
            public string slug { get; set; }

            [JsonProperty("hora_sorteo")]
            public string hora_sorteo { get; set; }

            [JsonProperty("hora_limite_sorteo")]
            public string hora_limite_sorteo { get; set; }

            [JsonProperty("tiene_bote")]
            public int tiene_bote { get; set; }

            [JsonProperty("dias_sorteos")]
            public IList<string> dias_sorteos { get; set; }

            [JsonProperty("tipo_juego")]
            public int tipo_juego { get; set; }

            /// <summary>
            /// Text that becomes TituloPrecio, with "" used when it is null.
            /// </summary>
            [JsonProperty("precio")]
            public string precio { get; set; }

            [JsonProperty("pagina_id")]
            public object pagina_id { get; set; }

            [JsonProperty("imagen")]
            public string imagen { get; set; }
        }
        public class BoletoValoresAuxiliares
        {
            /// <summary>
            /// A long here, unlike the string joker of ValoresAuxiliaresBoleto, so joker text that
            /// is not a whole number fails to parse.
            /// </summary>
            [JsonProperty("joker")]
            public long Joker { get; set; }
        }
    }


}
