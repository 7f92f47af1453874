/*
 * Shipping option as returned by the server, with a delivery window in days, a cost, a text and an
 * active flag.
 */
using Newtonsoft.Json;



namespace RalsaRex.Models

{
    public class Envios

    {

        [JsonProperty(PropertyName = "id")]

        public int id { get; set; }



        [JsonProperty(PropertyName = "nombre")]

        public string nombre { get; set; }



        [JsonProperty(PropertyName = "slug")]

        public string slug { get; set; }



        /// <summary>
        /// Read together with dias_entrega_max as a range; for example, 2 and 5 give two to five
        /// days.
        /// </summary>
        [JsonProperty(PropertyName = "dias_entrega_min")]

        public int dias_entrega_min { get; set; }



        [JsonProperty(PropertyName = "dias_entrega_max")]

        public int dias_entrega_max { get; set; }



        [JsonProperty(PropertyName = "coste")]

        public double coste { get; set; }



        [JsonProperty(PropertyName = "texto")]

        public string texto { get; set; }



        /// <summary>
        /// Integer flag from the JSON rather than a bool.
        /// </summary>
        [JsonProperty(PropertyName = "activo")]

        public int activo { get; set; }

    }

}
