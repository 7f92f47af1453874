/*
 * Scan result read from JSON: prize as text, an integer estado code and a message.
 */
using Newtonsoft.Json;



namespace RalsaRex.Models

{
    public class Scanner

    {

        [JsonProperty("premio")]

        public string premio { get; set; }



        [JsonProperty("estado")]

        public int estado { get; set; }



        [JsonProperty("mensaje")]

        public string mensaje { get; set; }



    }

}
