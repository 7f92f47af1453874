/*
 * Describes a game and its upcoming draw as read from and written to JSON: Juegos carries price,
 * dates, jackpot, round details, numbers, match rows and a list of Miniatura entries, and
 * Miniatura holds one image file's metadata. The parameterless constructor pre-creates numeros and
 * Partidos.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RalsaRex.Models
{
	/// <summary>
	/// DataContract makes Newtonsoft serialize this class opt-in: only members marked DataMember or
	/// JsonProperty are included, and the DataMember ones with EmitDefaultValue false are left out
	/// of output while they hold their default, such as 0 for precio or false for TieneBote.
	/// </summary>
	[DataContract]
	public class Juegos
	{
		[DataMember(EmitDefaultValue = false)]
		public int id { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public int juego_id { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public double precio { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string fecha { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string fecha_limite { get; set; }
		[JsonProperty(PropertyName = "hora_sorteo")]
		public string hora_sorteo { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string hora_limite_sorteo { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string bote { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string num_jornada { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string info_jornada { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string imagen { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string nombre { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string titulo { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string mensaje { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public bool TieneBote { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string dias_restantes { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string idFecha { get; set; }
        [JsonProperty(PropertyName = "ImagenDecimo")]
        public string ImagenDecimo { get; set; }
		/// <summary>
		/// Typed as object, so an entry may hold a number, a string or another JSON value, and code
		/// reading it must check its type.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public List<object> numeros { get; set; }
        /// <summary>
        /// Each inner list is one row of match text; the outer list holds the rows.
        /// </summary>
        [JsonProperty(PropertyName = "partidos")]
        public List<List<string>> Partidos { get; set; }
        [JsonProperty(PropertyName = "miniaturas")]
		public List<Miniatura> Miniaturas { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public bool seleccionado { get; set; }
		/// <summary>
		/// Only numeros and Partidos are created here; Miniaturas is not, so it stays null unless
		/// the JSON supplies it.
		/// </summary>
		public Juegos()
		{
			numeros = new List<object>();
			Partidos = new List<List<string>>();
		}
	}
	/// <summary>
	/// Visible and Destacado arrive as integers rather than booleans, and Peso, CreadoEl and
	/// ModificadoEl are kept as raw text.
	/// </summary>
	public class Miniatura
	{
		[JsonProperty(PropertyName = "id")]
		public int Id { get; set; }
		[JsonProperty(PropertyName = "visible")]
		public int Visible { get; set; }
		[JsonProperty(PropertyName = "destacado")]
		public int Destacado { get; set; }
		[JsonProperty(PropertyName = "titulo")]
		public string Titulo { get; set; }
		[JsonProperty(PropertyName = "nombre")]
		public string Nombre { get; set; }
		[JsonProperty(PropertyName = "mime")]
		public string Mime { get; set; }
		[JsonProperty(PropertyName = "peso")]
		public string Peso { get; set; }
		[JsonProperty(PropertyName = "ancho")]
		public int Ancho { get; set; }
		[JsonProperty(PropertyName = "alto")]
		public int Alto { get; set; }
		[JsonProperty(PropertyName = "modulo_id")]
		public int ModuloId { get; set; }
		[JsonProperty(PropertyName = "item_id")]
		public int ItemId { get; set; }
		[JsonProperty(PropertyName = "categoria_fichero_id")]
		public int CategoriaFicheroId { get; set; }
		[JsonProperty(PropertyName = "path")]
		public string Path { get; set; }
		[JsonProperty(PropertyName = "orden")]
		public int Orden { get; set; }
		[JsonProperty(PropertyName = "creado_el")]
		public string CreadoEl { get; set; }
		[JsonProperty(PropertyName = "modificado_el")]
		public string ModificadoEl { get; set; }
		[JsonProperty(PropertyName = "creado_por")]
		public int CreadoPor { get; set; }
		[JsonProperty(PropertyName = "actualizado_por")]
		public int ActualizadoPor { get; set; }
		[JsonProperty(PropertyName = "alt")]
		public string Alt { get; set; }
	}

}
