/*
 * Metadata for a stored file linked to an Empresa. It covers display flags, size, owning module
 * and item, storage path, ordering and audit fields, each mapped one to one from a JSON key.
 */
using Newtonsoft.Json;



namespace RalsaRex.Models

{
    public class Fichero

    {

        [JsonProperty(PropertyName = "id")]

        public int id { get; set; }



        /// <summary>
        /// Integer flag, as is destacado, rather than a bool.
        /// </summary>
        [JsonProperty(PropertyName = "visible")]

        public int visible { get; set; }



        [JsonProperty(PropertyName = "destacado")]

        public int destacado { get; set; }



        [JsonProperty(PropertyName = "titulo")]

        public string titulo { get; set; }



        [JsonProperty(PropertyName = "nombre")]

        public string nombre { get; set; }



        [JsonProperty(PropertyName = "mime")]

        public string mime { get; set; }



        /// <summary>
        /// Kept as text, so it must be parsed before any arithmetic.
        /// </summary>
        [JsonProperty(PropertyName = "peso")]

        public string peso { get; set; }



        /// <summary>
        /// Width, with alto as height, as ints; a key missing from the JSON leaves the value at 0.
        /// </summary>
        [JsonProperty(PropertyName = "ancho")]

        public int ancho { get; set; }



        [JsonProperty(PropertyName = "alto")]

        public int alto { get; set; }



        [JsonProperty(PropertyName = "modulo_id")]

        public int modulo_id { get; set; }



        [JsonProperty(PropertyName = "item_id")]

        public int item_id { get; set; }



        [JsonProperty(PropertyName = "categoria_fichero_id")]

        public int categoria_fichero_id { get; set; }



        [JsonProperty(PropertyName = "path")]

        public string path { get; set; }



        /// <summary>
        /// Ordering value only; nothing in the class sorts by it.
        /// </summary>
        [JsonProperty(PropertyName = "orden")]

        public int orden { get; set; }



        /// <summary>
        /// Timestamps here and in modificado_el stay raw strings, because no date parsing happens
        /// on deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "creado_el")]

        public string creado_el { get; set; }



        [JsonProperty(PropertyName = "modificado_el")]

        public string modificado_el { get; set; }



        [JsonProperty(PropertyName = "creado_por")]

        public int creado_por { get; set; }



        [JsonProperty(PropertyName = "actualizado_por")]

        public int actualizado_por { get; set; }



        [JsonProperty(PropertyName = "alt")]

        public string alt { get; set; }

    }

}
