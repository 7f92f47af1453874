/*
 * Deserialization target for a business record from the server. It holds scalar settings such as
 * amounts, pin and app texts, plus nested lists of Fichero, Sede and Numero entries, each filled
 * through its own JsonProperty mapping.
 */
using System.Collections.Generic;




using Newtonsoft.Json;



namespace RalsaRex.Models

{
    public class Empresa

    {

        [JsonProperty(PropertyName = "id")]

        public int id { get; set; }



        [JsonProperty(PropertyName = "titulo")]

        public string titulo { get; set; }



        [JsonProperty(PropertyName = "gastos_envio")]

        public double gastos_envio { get; set; }



        [JsonProperty(PropertyName = "slug")]

        public string slug { get; set; }



        /// <summary>
        /// Integer flag from the JSON, not a bool.
        /// </summary>
        [JsonProperty(PropertyName = "borrado")]

        public int borrado { get; set; }



        [JsonProperty(PropertyName = "donacion")]

        public double donacion { get; set; }



        [JsonProperty(PropertyName = "info_donacion")]

        public string info_donacion { get; set; }



        [JsonProperty(PropertyName = "precio_decimo")]

        public double precio_decimo { get; set; }



        /// <summary>
        /// Typed as object, so a null, number or string in the JSON all deserialize.
        /// </summary>
        [JsonProperty(PropertyName = "cliente_id")]

        public object cliente_id { get; set; }



        [JsonProperty(PropertyName = "pin")]

        public int pin { get; set; }



        /// <summary>
        /// Like sedes and numeros, this stays null when its key is absent from the JSON, because no
        /// initializer creates an empty list.
        /// </summary>
        [JsonProperty(PropertyName = "ficheros")]

        public List<Fichero> ficheros { get; set; }



        [JsonProperty(PropertyName = "sedes")]

        public List<Sede> sedes { get; set; }



        [JsonProperty(PropertyName = "numeros")]

        public List<Numero> numeros { get; set; }



        [JsonProperty(PropertyName = "contenido_app")]

        public string contenido_app { get; set; }



        [JsonProperty(PropertyName = "info_donacion_app")]

        public string info_donacion_app { get; set; }

    }

}
