/*
 * Nested JSON model for a related draw. SorteoRelacionadoDetalle holds the draw's dates, status
 * numbers and drawn numbers, and embeds its game as a SorteoRelacionadoDetalleJuego plus a list of
 * prize rows, each wrapping a DetallePremio. Newtonsoft fills the whole tree in one pass from
 * matching keys. Many fields are typed as object, which accepts any JSON value but leaves the
 * caller to inspect or cast it.
 */
using System;

using System.Collections.Generic;


using Newtonsoft.Json;





namespace RalsaRex.Models

{
    public class SorteoRelacionadoDetalle

    {

        [JsonProperty("id")]

        public long Id { get; set; }



        [JsonProperty("juego_id")]

        public long JuegoId { get; set; }



        /// <summary>
        /// DateTimeOffset keeps the offset given in the JSON string. A string that cannot be read
        /// as a date, or a null sent into this non-nullable type, makes deserialization throw.
        /// </summary>
        [JsonProperty("fecha")]

        public DateTimeOffset Fecha { get; set; }



        /// <summary>
        /// A single string alongside the Numeros list below; both are taken from the JSON as they
        /// come, with no check between them.
        /// </summary>
        [JsonProperty("numero")]

        public string Numero { get; set; }



        [JsonProperty("bote")]

        public long Bote { get; set; }



        [JsonProperty("hora_sorteo")]

        public DateTimeOffset HoraSorteo { get; set; }



        [JsonProperty("hora_limite_sorteo")]

        public DateTimeOffset HoraLimiteSorteo { get; set; }



        /// <summary>
        /// Status values such as this one, Escrutado, Simulado, Pagado and Notificado are kept as
        /// numbers rather than bools, and the class gives them no meaning.
        /// </summary>
        [JsonProperty("procesado")]

        public long Procesado { get; set; }



        [JsonProperty("escrutado")]

        public long Escrutado { get; set; }



        [JsonProperty("simulado")]

        public long Simulado { get; set; }



        /// <summary>
        /// Kept as a string, unlike the numeric status fields around it.
        /// </summary>
        [JsonProperty("premios_repartidos")]

        public string PremiosRepartidos { get; set; }



        [JsonProperty("fecha_limite")]

        public DateTimeOffset FechaLimite { get; set; }



        [JsonProperty("pagado")]

        public long Pagado { get; set; }



        [JsonProperty("notificado")]

        public long Notificado { get; set; }



        /// <summary>
        /// A long here but a string on SorteoRelacionadoDetalleJuego, so the two prices need a
        /// conversion before they can be compared.
        /// </summary>
        [JsonProperty("precio")]

        public long Precio { get; set; }



        /// <summary>
        /// Fields typed as object take any JSON value, including null; a nested JSON object arrives
        /// as a JObject.
        /// </summary>
        [JsonProperty("meta_title")]

        public object MetaTitle { get; set; }



        [JsonProperty("meta_description")]

        public object MetaDescription { get; set; }



        [JsonProperty("nombre_comercial")]

        public object NombreComercial { get; set; }



        [JsonProperty("orden_prioridad")]

        public long OrdenPrioridad { get; set; }



        [JsonProperty("num_jornada")]

        public object NumJornada { get; set; }



        [JsonProperty("info_jornada")]

        public object InfoJornada { get; set; }



        [JsonProperty("escaparate")]

        public object Escaparate { get; set; }



        [JsonProperty("numeros")]

        public List<string> Numeros { get; set; }



        [JsonProperty("valores_auxiliares")]

        public object ValoresAuxiliares { get; set; }



        [JsonProperty("miniaturas")]

        public object Miniaturas { get; set; }



        [JsonProperty("partidos")]

        public object Partidos { get; set; }



        [JsonProperty("premios")]

        public List<SorteoRelacionadoDetallePremio> Premios { get; set; }



        /// <summary>
        /// Elements stay untyped, so each one must be inspected before use.
        /// </summary>
        [JsonProperty("premios_loteria_nacional")]

        public List<object> PremiosLoteriaNacional { get; set; }



        [JsonProperty("juego")]

        public SorteoRelacionadoDetalleJuego Juego { get; set; }

    }



    public class SorteoRelacionadoDetalleJuego

    {

        [JsonProperty("id")]

        public long Id { get; set; }



        [JsonProperty("selae")]

        public long Selae { get; set; }



        [JsonProperty("visible")]

        public long Visible { get; set; }



        [JsonProperty("nombre")]

        public string Nombre { get; set; }



        [JsonProperty("slug")]

        public string Slug { get; set; }



        [JsonProperty("hora_sorteo")]

        public DateTimeOffset HoraSorteo { get; set; }



        [JsonProperty("hora_limite_sorteo")]

        public DateTimeOffset HoraLimiteSorteo { get; set; }



        [JsonProperty("tiene_bote")]

        public long TieneBote { get; set; }



        [JsonProperty("dias_sorteos")]

        public List<string> DiasSorteos { get; set; }



        /// <summary>
        /// A raw number rather than the TipoJuego enum, so callers map it to game types themselves.
        /// </summary>
        [JsonProperty("tipo_juego")]

        public long TipoJuego { get; set; }



        /// <summary>
        /// Text here, whereas the draw's own Precio is a long.
        /// </summary>
        [JsonProperty("precio")]

        public string Precio { get; set; }



        [JsonProperty("pagina_id")]

        public object PaginaId { get; set; }



        /// <summary>
        /// Converted into a Uri object during deserialization instead of being left as a string.
        /// </summary>
        [JsonProperty("imagen")]

        public Uri Imagen { get; set; }



        [JsonProperty("modulo")]

        public object Modulo { get; set; }

    }



    public class SorteoRelacionadoDetallePremio

    {

        [JsonProperty("premio")]

        public DetallePremio Premio { get; set; }



        /// <summary>
        /// A number, whereas Importe beside it is kept as text and must be parsed before any
        /// arithmetic.
        /// </summary>
        [JsonProperty("reintegro")]

        public long Reintegro { get; set; }



        [JsonProperty("importe")]

        public string Importe { get; set; }

    }



    public class DetallePremio

    {

        [JsonProperty("id")]

        public long Id { get; set; }



        [JsonProperty("nombre")]

        public string Nombre { get; set; }



        [JsonProperty("categoria")]

        public long Categoria { get; set; }



        /// <summary>
        /// A string rather than a count.
        /// </summary>
        [JsonProperty("aciertos")]

        public string Aciertos { get; set; }

    }

}
