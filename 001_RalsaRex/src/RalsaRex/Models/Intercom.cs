/*
 * Payload types for Intercom calls: a contact carrying custom attributes, a message with its
 * sender, and a tag applied to a list of user ids. Each type is built through its constructor.
 * Property names become the JSON keys unless a JsonProperty renames them.
 */
using System.Collections.Generic;

using Newtonsoft.Json;



namespace RalsaRex.Models

{
    public class Contact

    {

        public string phone { get; set; }

        public string email { get; set; }

        public string name { get; set; }



        [JsonProperty("custom_attributes")]

        public CustomAttributes custom_attributes { get; set; }



        /// <summary>
        /// This is the only constructor, so Newtonsoft would use it to deserialize, matching its
        /// parameters to keys by name.
        /// </summary>
        public Contact(string phone, string email, string name, CustomAttributes custom_attributes)

        {

            this.email = email;

            this.name = name;

            this.phone = phone;

            this.custom_attributes = custom_attributes;

        }

    }



    public class CustomAttributes

    {

        [JsonProperty("embajador_nombre")]

        public string embajador_nombre { get; set; }



        [JsonProperty("embajador_cod")]

        public string embajador_cod { get; set; }



        public CustomAttributes(string embajador_nombre, string embajador_cod)

        {

            this.embajador_nombre = embajador_nombre;

            this.embajador_cod = embajador_cod;

        }

    }



    public class NuevoMensajeObjeto

    {

        public string body { get; set; }

        public From from { get; set; }



        /// <summary>
        /// Wraps id and type in a new From, so the serialized message nests them as from.user_id
        /// and from.type.
        /// </summary>
        public NuevoMensajeObjeto(string id, string type, string body)

        {

            this.body = body;

            from = new From(id, type);

        }

    }



    public class From

    {

        public string user_id { get; set; }

        public string type { get; set; }



        public From(string id, string type)

        {

            user_id = id;

            this.type = type;

        }

    }



    public class Tags

    {

        /// <summary>
        /// A public field rather than a property; Newtonsoft still serializes it under the key
        /// users.
        /// </summary>
        [JsonProperty("users")]

        public List<IntercomUsers> users;



        [JsonProperty("name")]

        public string name { get; set; }



        /// <summary>
        /// Stores the caller's list reference, so later changes to that list appear when the tag is
        /// serialized.
        /// </summary>
        public Tags(string name, List<IntercomUsers> users)

        {

            this.name = name;

            this.users = users;

        }

    }



    public class IntercomUsers

    {

        [JsonProperty("id")]

        public string id { get; set; }



        public IntercomUsers(string id)

        {

            this.id = id;

        }

    }

}
