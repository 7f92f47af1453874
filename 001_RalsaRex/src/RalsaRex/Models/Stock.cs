/*
 * Stock-check response holding a content string, a type string and a list of Resultado rows. Each
 * row carries ids, contact and address fields, an active flag, timestamps, counts, and the number,
 * draw number and quantity that were found. IUsuarioService.CheckStock returns this shape for a
 * number and a date.
 */
using System;

using System.Collections.Generic;


using Newtonsoft.Json;






namespace RalsaRex.Models

{
    public class Stock

    {

        [JsonProperty("contenido")]

        public string Contenido { get; set; }



        [JsonProperty("tipo")]

        public string Tipo { get; set; }



        /// <summary>
        /// Null if the key is missing, and empty only when the JSON sends an empty array.
        /// </summary>
        [JsonProperty("resultado")]

        public List<Resultado> Resultado { get; set; }

    }



    public class Resultado

    {

        [JsonProperty("id")]

        public long Id { get; set; }



        /// <summary>
        /// Object-typed fields such as this one take any JSON value, including null, and leave
        /// casting to the caller.
        /// </summary>
        [JsonProperty("selaeID")]

        public object SelaeId { get; set; }



        [JsonProperty("name")]

        public object Name { get; set; }



        /// <summary>
        /// Like Phone, stored as a long, so the JSON must hold a whole number that fits or
        /// deserialization fails.
        /// </summary>
        [JsonProperty("estilaPhone")]

        public long EstilaPhone { get; set; }



        [JsonProperty("phone")]

        public long Phone { get; set; }



        [JsonProperty("estilaAddress")]

        public string EstilaAddress { get; set; }



        [JsonProperty("address")]

        public string Address { get; set; }



        [JsonProperty("city")]

        public string City { get; set; }



        [JsonProperty("province")]

        public string Province { get; set; }



        [JsonProperty("cp")]

        public object Cp { get; set; }



        [JsonProperty("nif")]

        public object Nif { get; set; }



        [JsonProperty("type")]

        public object Type { get; set; }



        [JsonProperty("email")]

        public object Email { get; set; }



        [JsonProperty("geo")]

        public object Geo { get; set; }



        [JsonProperty("isActive")]

        public long IsActive { get; set; }



        /// <summary>
        /// A date string that cannot be parsed, or a null, makes deserialization throw for this
        /// non-nullable type and for UpdatedAt.
        /// </summary>
        [JsonProperty("createdAt")]

        public DateTimeOffset CreatedAt { get; set; }



        [JsonProperty("updatedAt")]

        public DateTimeOffset UpdatedAt { get; set; }



        [JsonProperty("ticketNumber")]

        public long TicketNumber { get; set; }



        [JsonProperty("countSeries")]

        public long CountSeries { get; set; }



        [JsonProperty("users")]

        public List<object> Users { get; set; }



        /// <summary>
        /// Number and draw number are kept as strings, so any leading zeros are preserved.
        /// </summary>
        [JsonProperty("numero")]

        public string Numero { get; set; }



        [JsonProperty("sorteo_numero")]

        public string SorteoNumero { get; set; }



        [JsonProperty("cantidad")]

        public long Cantidad { get; set; }

    }

}
