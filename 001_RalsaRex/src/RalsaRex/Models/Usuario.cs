/*
 * Session data returned by sign-in calls: tokens, client id, email, password, public IP and an
 * excepcion text. With no attributes, the property names serve as the JSON keys.
 */
using Newtonsoft.Json;





namespace RalsaRex.Models

{
    public class Usuario

    {

        public string token { get; set; }

        public string token_facebook { get; set; }

        public string cliente_id { get; set; }

        public string email { get; set; }

        public string password { get; set; }

        public string ip_publica { get; set; }

        public string excepcion { get; set; }

    }

}
