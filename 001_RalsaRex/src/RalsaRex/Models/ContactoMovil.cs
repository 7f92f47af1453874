/*
 * Holds one phone contact whose four text fields serialize under lowercase Spanish JSON keys, plus
 * a Seleccionado flag that has no key attribute and so serializes under its own name.
 */
using Newtonsoft.Json;

namespace RalsaRex.Models
{
    public class ContactoMovil
    {
        [JsonProperty(PropertyName = "nombre")]
        public string Nombre { get; set; }
        [JsonProperty(PropertyName = "apellidos")]
        public string Apellidos { get; set; }
        [JsonProperty(PropertyName = "telefono")]
        public string Telefono { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        public bool Seleccionado { get; set; }
        /// <summary>
        /// Each null argument is replaced by an empty string, so right after construction none of
        /// the four text properties is null; a contact with no email, for instance, gets Email
        /// equal to "". Seleccionado always starts false.
        /// </summary>
        public ContactoMovil(string nombre, string apellidos, string telefono, string email)
        {
            if (nombre!=null)
            {
                Nombre = nombre;
            } else
            {
                Nombre = "";
            }

            if (apellidos != null)
            {
                Apellidos = apellidos;
            }
            else
            {
                Apellidos = "";
            }

            if (telefono!=null)
            {
                Telefono = telefono;
            } else
            {
                Telefono = "";
            }

            if(email != null)
            {
                Email = email;
            } else
            {
                Email = "";
            }
            Seleccionado = false;
        }
    }
}
