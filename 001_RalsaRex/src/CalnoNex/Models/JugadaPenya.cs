/*
 * Maps the JSON of shared group plays with Newtonsoft. A play (JugadaPenya) points to its Grupo,
 * the group points to its Producto, and the product holds its Fichero records. PenyaPublica has
 * the same group fields as Grupo plus a selected flag. Prices and prizes arrive as strings, and
 * fields typed object take whatever JSON token arrives. JugadaPenya is the only type here that
 * implements IJugada, and it takes its draw date from the group.
 */
using RalsaRex.Models;
using RalsaRex.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CalnoNex.Models
{
    /// <summary>
    /// One file record attached to a product: title, file name, mime type, size text, width and
    /// height, owner ids and audit fields.
    /// </summary>
    public class Fichero
    {
        [JsonProperty("id")]
        public int id { get; set; }

        [JsonProperty("visible")]
        public int visible { get; set; }

        [JsonProperty("destacado")]
        public int destacado { get; set; }

        [JsonProperty("titulo")]
        public string titulo { get; set; }

        [JsonProperty("nombre")]
        public string nombre { get; set; }

        [JsonProperty("mime")]
        public string mime { get; set; }

        [JsonProperty("peso")]
        public string peso { get; set; }

        [JsonProperty("ancho")]
        public int ancho { get; set; }

        [JsonProperty("alto")]
        public int alto { get; set; }

        [JsonProperty("modulo_id")]
        public int modulo_id { get; set; }

        [JsonProperty("item_id")]
        public int item_id { get; set; }

        [JsonProperty("categoria_fichero_id")]
        public int categoria_fichero_id { get; set; }

        [JsonProperty("path")]
        public string path { get; set; }

        [JsonProperty("orden")]
        public int orden { get; set; }

        [JsonProperty("creado_el")]
        public string creado_el { get; set; }

        [JsonProperty("modificado_el")]
        public string modificado_el { get; set; }

        [JsonProperty("creado_por")]
        public int creado_por { get; set; }

        [JsonProperty("actualizado_por")]
        public int actualizado_por { get; set; }

        /// <summary>
        /// alt is typed object, so a null, a string or any other JSON token is accepted without a
        /// type error.
        /// </summary>
        [JsonProperty("alt")]
        public object alt { get; set; }
    }

    /// <summary>
    /// A product with its name, its slug, a set of app_ text fields and its files.
    /// </summary>
    public class Producto
    {
        [JsonProperty("id")]
        public int id { get; set; }

        [JsonProperty("visible")]
        public int visible { get; set; }

        [JsonProperty("nombre")]
        public string nombre { get; set; }

        [JsonProperty("slug")]
        public string slug { get; set; }

        /// <summary>
        /// app_sorteo_id and app_limite_compra are typed object and hold whatever JSON token
        /// arrives, so read them by checking their runtime type.
        /// </summary>
        [JsonProperty("app_sorteo_id")]
        public object app_sorteo_id { get; set; }

        [JsonProperty("app_prenombre")]
        public string app_prenombre { get; set; }

        [JsonProperty("app_postnombre")]
        public string app_postnombre { get; set; }

        [JsonProperty("app_descripcion")]
        public string app_descripcion { get; set; }

        [JsonProperty("app_checkout")]
        public string app_checkout { get; set; }

        [JsonProperty("app_detalle_jugada")]
        public string app_detalle_jugada { get; set; }

        [JsonProperty("app_resultado")]
        public string app_resultado { get; set; }

        [JsonProperty("app_limite_compra")]
        public object app_limite_compra { get; set; }

        /// <summary>
        /// ficheros is null, not empty, when the JSON has no ficheros key.
        /// </summary>
        [JsonProperty("ficheros")]
        public List<Fichero> ficheros { get; set; }
    }

    /// <summary>
    /// A group offered for public sale, with the same JSON fields as Grupo plus a selected flag.
    /// </summary>
    public class PenyaPublica
    {
        [JsonProperty("id")]
        public int id { get; set; }

        [JsonProperty("producto_id")]
        public int producto_id { get; set; }

        [JsonProperty("num_grupo")]
        public int num_grupo { get; set; }

        [JsonProperty("fecha_hora_sorteo")]
        public string fecha_hora_sorteo { get; set; }

        [JsonProperty("fecha_hora_limite_sorteo")]
        public string fecha_hora_limite_sorteo { get; set; }

        [JsonProperty("num_participaciones")]
        public int num_participaciones { get; set; }

        [JsonProperty("vendido")]
        public int vendido { get; set; }

        [JsonProperty("precio_participacion")]
        public string precio_participacion { get; set; }

        [JsonProperty("premio")]
        public string premio { get; set; }

        [JsonProperty("grupo_cerrado")]
        public int grupo_cerrado { get; set; }

        [JsonProperty("num_participaciones_vendidas")]
        public int num_participaciones_vendidas { get; set; }

        [JsonProperty("producto")]
        public Producto producto { get; set; }

        /// <summary>
        /// selected has no JsonProperty attribute, but Newtonsoft still maps it under its own name.
        /// It is written when the object is serialized and read when the JSON has a selected key.
        /// </summary>
        public bool selected { get; set; }

    }


    /// <summary>
    /// The group a JugadaPenya belongs to: draw date and deadline, share counts and sales, price
    /// per share, prize and product.
    /// </summary>
    public class Grupo
    {
        [JsonProperty("id")]
        public int id { get; set; }

        [JsonProperty("producto_id")]
        public int producto_id { get; set; }

        [JsonProperty("num_grupo")]
        public int num_grupo { get; set; }

        /// <summary>
        /// Holds the date and the time separated by a space; JugadaPenya.obtenerFecha keeps only
        /// the part before the first space.
        /// </summary>
        [JsonProperty("fecha_hora_sorteo")]
        public string fecha_hora_sorteo { get; set; }

        [JsonProperty("fecha_hora_limite_sorteo")]
        public string fecha_hora_limite_sorteo { get; set; }

        [JsonProperty("num_participaciones")]
        public int num_participaciones { get; set; }

        [JsonProperty("vendido")]
        public int vendido { get; set; }

        [JsonProperty("precio_participacion")]
        public string precio_participacion { get; set; }

        [JsonProperty("premio")]
        public string premio { get; set; }

        [JsonProperty("grupo_cerrado")]
        public int grupo_cerrado { get; set; }

        [JsonProperty("num_participaciones_vendidas")]
        public int num_participaciones_vendidas { get; set; }

        [JsonProperty("producto")]
        public Producto producto { get; set; }
    }

    /// <summary>
    /// One participation in a group: the group, client and order ids, the number of shares, its
    /// validada, cancelada and cobrada flags, and the nested group.
    /// </summary>
    public class JugadaPenya : IJugada
    {
        [JsonProperty("id")]
        public int id { get; set; }

        [JsonProperty("producto_grupo_id")]
        public int producto_grupo_id { get; set; }

        [JsonProperty("cliente_id")]
        public int cliente_id { get; set; }

        [JsonProperty("num_participaciones")]
        public int num_participaciones { get; set; }

        [JsonProperty("creado_el")]
        public string creado_el { get; set; }

        [JsonProperty("pedido_id")]
        public int pedido_id { get; set; }

        [JsonProperty("codigo_promocional_id")]
        public object codigo_promocional_id { get; set; }

        [JsonProperty("validada")]
        public int validada { get; set; }

        [JsonProperty("validada_por")]
        public object validada_por { get; set; }

        [JsonProperty("validada_el")]
        public object validada_el { get; set; }

        [JsonProperty("cancelada")]
        public int cancelada { get; set; }

        [JsonProperty("cancelada_el")]
        public object cancelada_el { get; set; }

        [JsonProperty("cobrada")]
        public int cobrada { get; set; }

        /// <summary>
        /// premio and foto are typed object, unlike the string premio of Grupo.
        /// </summary>
        [JsonProperty("premio")]
        public object premio { get; set; }

        [JsonProperty("foto")]
        public object foto { get; set; }

        [JsonProperty("grupo")]
        public Grupo grupo { get; set; }

        /// <summary>
        /// Only the date part reaches CalendarioUtils: for "YYYY-MM-DD hh:mm:ss", Split(' ')[0]
        /// gives "YYYY-MM-DD". With no space, the whole string is passed. A null grupo or
        /// fecha_hora_sorteo throws NullReferenceException.
        /// </summary>
        public DateTime obtenerFecha()
        {
            return CalendarioUtils.ObtenerFechaDatetime(this.grupo.fecha_hora_sorteo.Split(' ')[0]);
        }

    }
}
