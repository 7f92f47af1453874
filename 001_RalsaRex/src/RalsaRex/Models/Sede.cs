/*
 * One location of an Empresa, with its own shipping cost, name, text and two delivery flags.
 */
using System;





using Newtonsoft.Json;



namespace RalsaRex.Models

{
    public class Sede

    {

        [JsonProperty(PropertyName = "id")]

        public int id { get; set; }



        [JsonProperty(PropertyName = "gastos_envio")]

        public double gastos_envio { get; set; }



        [JsonProperty(PropertyName = "nombre")]

        public string nombre { get; set; }



        [JsonProperty(PropertyName = "envioDireccion")]

        public Boolean envioDireccion { get; set; }



        /// <summary>
        /// With no JsonProperty, a key named esDigital is matched by name; when the key is absent
        /// the value stays false.
        /// </summary>
        public Boolean esDigital { get; set; }



        [JsonProperty(PropertyName = "texto")]

        public string texto { get; set; }

    }

}
