/*
 * Maps one draw from the scanner JSON: ids, dates and times, jackpot, processing flags, price,
 * meta texts, drawn numbers, auxiliary values, thumbnails, matches, prizes and the game. The
 * conversion code reads only a play's first draw. It takes the draw's id for the simulation, its
 * numeros for the winning text and, in JugadaPrimitiva, valores_auxiliares.reintegro.
 */
using RalsaRex.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalnoNex.Models.ScannerModels
{
    public class Sorteo
    {
        [JsonProperty("id")]
        public int id { get; set; }

        [JsonProperty("juego_id")]
        public int juego_id { get; set; }

        [JsonProperty("fecha")]
        public string fecha { get; set; }

        [JsonProperty("numero")]
        public string numero { get; set; }

        /// <summary>
        /// bote and precio are ints, unlike the string and double prices elsewhere.
        /// </summary>
        [JsonProperty("bote")]
        public int bote { get; set; }

        [JsonProperty("hora_sorteo")]
        public string hora_sorteo { get; set; }

        [JsonProperty("hora_limite_sorteo")]
        public string hora_limite_sorteo { get; set; }

        [JsonProperty("procesado")]
        public int procesado { get; set; }

        [JsonProperty("escrutado")]
        public int escrutado { get; set; }

        [JsonProperty("simulado")]
        public int simulado { get; set; }

        [JsonProperty("premios_repartidos")]
        public string premios_repartidos { get; set; }

        [JsonProperty("fecha_limite")]
        public string fecha_limite { get; set; }

        [JsonProperty("pagado")]
        public int pagado { get; set; }

        [JsonProperty("notificado")]
        public int notificado { get; set; }

        [JsonProperty("precio")]
        public int precio { get; set; }

        [JsonProperty("meta_title")]
        public string meta_title { get; set; }

        [JsonProperty("meta_description")]
        public string meta_description { get; set; }

        [JsonProperty("nombre_comercial")]
        public string nombre_comercial { get; set; }

        [JsonProperty("orden_prioridad")]
        public int orden_prioridad { get; set; }

        /// <summary>
        /// num_jornada, info_jornada and partidos are typed object and take any JSON token.
        /// </summary>
        [JsonProperty("num_jornada")]
        public object num_jornada { get; set; }

        [JsonProperty("info_jornada")]
        public object info_jornada { get; set; }

        /// <summary>
        /// Strings, so padding is done as text: JugadaPrimitiva turns "5" into "05".
        /// </summary>
        [JsonProperty("numeros")]
        public List<string> numeros { get; set; }

        /// <summary>
        /// JugadaPrimitiva reads reintegro from here and shows "*" when it is null.
        /// </summary>
        [JsonProperty("valores_auxiliares")]
        public Valores_auxiliares valores_auxiliares { get; set; }

        [JsonProperty("miniaturas")]
        public List<Miniatura> miniaturas { get; set; }

        [JsonProperty("partidos")]
        public object partidos { get; set; }

        [JsonProperty("premios")]
        public List<Premio> premios { get; set; }

        [JsonProperty("premios_loteria_nacional")]
        public IList<PremioLoteriaNacional> premios_loteria_nacional { get; set; }

        [JsonProperty("juego")]
        public JuegoEscanner juego { get; set; }
    }
}
