/*
 * JSON shape of a friend entry, in which Newtonsoft maps the snake_case keys onto the properties.
 * Imagen and Invitado carry no attribute, so they are matched by name or set in code.
 */
using Newtonsoft.Json;



using System.ComponentModel;





namespace RalsaRex.Models

{
    public class Amigos : INotifyPropertyChanged

    {

        [JsonProperty("cliente_id")]

        public int ClienteId { get; set; }

        [JsonProperty("nombre")]

        public string Nombre { get; set; }

        [JsonProperty("apellido_1")]

        public string Apellido { get; set; }

        [JsonProperty("apellido_2")]

        public string Apellido2 { get; set; }

        [JsonProperty("identificacion")]

        public string Identificacion { get; set; }

        [JsonProperty("email")]

        public string Email { get; set; }

        [JsonProperty("fecha_nacimiento")]

        public string FechaNacimiento { get; set; }

        /// <summary>
        /// Typed as object, as are the other contact and card fields below, so a null, string or
        /// number in the JSON all deserialize; callers must inspect or cast the value.
        /// </summary>
        [JsonProperty("numero_cuenta_bancaria")]

        public object NumeroCuentaBancaria { get; set; }

        /// <summary>
        /// Integer flag, like EsSeguro, taken as the number the JSON sends rather than as a bool.
        /// </summary>
        [JsonProperty("cuenta_verificada")]

        public int CuentaVerificada { get; set; }

        [JsonProperty("telefono")]

        public object Telefono { get; set; }

        [JsonProperty("direccion")]

        public object Direccion { get; set; }

        [JsonProperty("ciudad")]

        public object Ciudad { get; set; }

        [JsonProperty("codigo_postal")]

        public object CodigoPostal { get; set; }

        [JsonProperty("provincia")]

        public object Provincia { get; set; }

        [JsonProperty("es_seguro")]

        public int EsSeguro { get; set; }

        [JsonProperty("credit_card")]

        public object CreditCard { get; set; }

        /// <summary>
        /// With no JsonProperty, Newtonsoft matches a key named Imagen by name and ignores case
        /// when it deserializes.
        /// </summary>
        public string Imagen { get; set; }

        public bool Invitado { get; set; }



        /// <summary>
        /// No property setter in this class raises this event; it is declared to meet
        /// INotifyPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

    }

}
