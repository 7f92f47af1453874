/*
 * An Empresa's number entry: id, number text, quantity and a borrado integer flag.
 */
using Newtonsoft.Json;








namespace RalsaRex.Models

{
    public class Numero

    {

        [JsonProperty(PropertyName = "id")]

        public int id { get; set; }



        /// <summary>
        /// Kept as a string, so leading zeros in the number survive.
        /// </summary>
        [JsonProperty(PropertyName = "numero")]

        public string numero { get; set; }



        [JsonProperty(PropertyName = "cantidad")]

        public int cantidad { get; set; }



        [JsonProperty(PropertyName = "borrado")]

        public int borrado { get; set; }

    }

}
