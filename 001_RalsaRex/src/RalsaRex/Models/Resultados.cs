/*
 * Models a published draw result and its prizes as read from JSON. Resultados carries the draw's
 * ids, plus dates, times, jackpot and processing fields such as procesado and escrutado kept as
 * strings, the drawn numbers, match rows and a nested Valores_auxiliares with extra draw values.
 * Each Premio pairs a Premio1 category with an amount, PremioLoteriaNacional describes one
 * national-lottery prize row, and SorteosRelacionados holds two SorteoRelacionadoDetalle entries.
 * Constructors pre-create several nested lists and objects so a new result can be filled and read
 * without null checks on them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalsaRex.Models
{
	public class Resultados
	{
		[DataMember(EmitDefaultValue = false)]
		public int id { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string combinacion { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public int juego_id { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string fecha { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string fechaFormato { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string numero { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string bote { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string hora_sorteo { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string hora_limite_sorteo { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string procesado { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string escrutado { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string simulado { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string premios_repartidos { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string fecha_limite { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string pagado { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string notificado { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string precio { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string meta_title { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string meta_description { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string nombre_comercial { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string orden_prioridad { get; set; }
		/// <summary>
		/// Each drawn number is kept as a string.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public List<String> numeros { get; set; }
		[JsonProperty(PropertyName = "valores_auxiliares")]
		[DataMember(EmitDefaultValue = false)]
		public Valores_auxiliares valores_auxiliares { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string imagen { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string nombre { get; set; }
		[JsonProperty(PropertyName = "premios")]
		public List<Premio> premios { get; set; }
		[JsonProperty(PropertyName = "premios_loteria_nacional")]
		public List<PremioLoteriaNacional> premios_loteria_nacional { get; set; }
		/// <summary>
		/// ValoresColor and Valores have no JSON key attribute and are not set by the constructor,
		/// so they stay null unless a key with the same name arrives or code assigns them.
		/// </summary>
		public string ValoresColor { get; set; }
		public string Valores { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string num_jornada { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string info_jornada { get; set; }
		/// <summary>
		/// Each inner list is one row of match text.
		/// </summary>
		[JsonProperty(PropertyName = "partidos")]
		public List<List<string>> Partidos { get; set; }
		[JsonProperty(PropertyName = "sorteos_relacionados")]
		public SorteosRelacionados SorteosRelacionados { get; set; }
		/// <summary>
		/// Pre-creates the nested collections and valores_auxiliares, whose own parameterless
		/// constructor also creates estrellas and Premioespecial; SorteosRelacionados is left null,
		/// so code must check it before reading El_Millon or Lluvia_Millones.
		/// </summary>
		public Resultados()
		{
			valores_auxiliares = new Valores_auxiliares();
			numeros = new List<string>();
			premios = new List<Premio>();
			premios_loteria_nacional = new List<PremioLoteriaNacional>();
			Partidos = new List<List<string>>();
		}
	}

	public class SorteosRelacionados
	{
		[JsonProperty(PropertyName = "el_millon")]
		public SorteoRelacionadoDetalle El_Millon { get; set; }
		[JsonProperty(PropertyName = "lluvia_millones")]
		public SorteoRelacionadoDetalle Lluvia_Millones { get; set; }
	}

	/// <summary>
	/// The JSON key premio maps to the nested Premio1 object, which names the prize category;
	/// Importe is the numeric amount, while ImporteString has no JSON key and is not derived from
	/// Importe here.
	/// </summary>
	public class Premio
	{
		[JsonProperty(PropertyName = "premio")]
		public Premio1 Premio1 { get; set; }
		[JsonProperty(PropertyName = "reintegro")]
		public int Reintegro { get; set; }
		[JsonProperty(PropertyName = "importe")]
		public double Importe { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string ImporteString { get; set; }

		/// <summary>
		/// Creating an empty Premio1 means Premio1.Nombre can be read on a freshly built Premio
		/// without a null check.
		/// </summary>
		public Premio()
		{
			this.Premio1 = new Premio1();
		}
	}
	public class Premio1
	{
		[JsonProperty(PropertyName = "id")]
		public int Id { get; set; }
		[JsonProperty(PropertyName = "nombre")]
		public string Nombre { get; set; }
		[JsonProperty(PropertyName = "categoria")]
		public int Categoria { get; set; }
		[JsonProperty(PropertyName = "aciertos")]
		public string Aciertos { get; set; }
	}
	/// <summary>
	/// JSON keys such as estrella-1 or quintos-3 contain hyphens, which C# names cannot, so
	/// JsonProperty maps each to a legal property name, for example premio-1 to premio1_loteria.
	/// </summary>
	public class Valores_auxiliares
	{
		[DataMember(EmitDefaultValue = false)]
		public string complementario { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string reintegro { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string joker { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string clave { get; set; }

		[JsonProperty(PropertyName = "estrellas")]
		[DataMember(EmitDefaultValue = false)]
		public List<String> estrellas { get; set; }

		[JsonProperty(PropertyName = "estrella-1")]
		public string estrella_1 { get; set; }
		[JsonProperty(PropertyName = "estrella-2")]
		public string estrella_2 { get; set; }
		[JsonProperty(PropertyName = "premio-1")]
		[DataMember(EmitDefaultValue = false)]
		public string premio1_loteria { get; set; }
		[JsonProperty(PropertyName = "premio-2")]
		[DataMember(EmitDefaultValue = false)]
		public string premio2_loteria { get; set; }
		[JsonProperty(PropertyName = "premio-3")]
		[DataMember(EmitDefaultValue = false)]
		public string premio3_loteria  { get; set; }
		/// <summary>
		/// Two-level map of string keys to string values as given by the JSON; neither constructor
		/// creates it, so it is null when the key is absent.
		/// </summary>
		[JsonProperty(PropertyName = "terminaciones")]
		public Dictionary<string, Dictionary<string, string>> Terminaciones { get; set; }
		[JsonProperty(PropertyName = "reintegros")]
		public Dictionary<string, string> Reintegros { get; set; }

		[JsonProperty(PropertyName = "premio-especial")]
		public PremioEspecial Premioespecial { get; set; }
		[JsonProperty(PropertyName = "quintos-1")]
		[DataMember(EmitDefaultValue = false)]
		public string quintos1_loteria { get; set; }
		[JsonProperty(PropertyName = "quintos-2")]
		[DataMember(EmitDefaultValue = false)]
		public string quintos2_loteria { get; set; }
		[JsonProperty(PropertyName = "quintos-3")]
		[DataMember(EmitDefaultValue = false)]
		public string quintos3_loteria { get; set; }
		[JsonProperty(PropertyName = "quintos-4")]
		[DataMember(EmitDefaultValue = false)]
		public string quintos4_loteria { get; set; }
		[JsonProperty(PropertyName = "quintos-5")]
		[DataMember(EmitDefaultValue = false)]
		public string quintos5_loteria { get; set; }
		[JsonProperty(PropertyName = "quintos-6")]
		[DataMember(EmitDefaultValue = false)]
		public string quintos6_loteria { get; set; }
		[JsonProperty(PropertyName = "quintos-7")]
		[DataMember(EmitDefaultValue = false)]
		public string quintos7_loteria { get; set; }
		[JsonProperty(PropertyName = "quintos-8")]
		[DataMember(EmitDefaultValue = false)]
		public string quintos8_loteria { get; set; }
		[JsonProperty(PropertyName = "cuartos-1")]
		[DataMember(EmitDefaultValue = false)]
		public string cuartos1_loteria { get; set; }
		[JsonProperty(PropertyName = "cuartos-2")]
		[DataMember(EmitDefaultValue = false)]
		public string cuartos2_loteria { get; set; }
		/// <summary>
		/// Only estrellas and Premioespecial are pre-created; Terminaciones and Reintegros stay
		/// null.
		/// </summary>
		public Valores_auxiliares()
		{
			estrellas = new List<string>();
			Premioespecial = new PremioEspecial();
		}
		/// <summary>
		/// Sets just the three given values; unlike the parameterless constructor it leaves
		/// estrellas and Premioespecial null, so code reading them from an object built this way
		/// must check for null.
		/// </summary>
		public Valores_auxiliares(string complementario, string reintegro, string joker)
		{
			this.complementario = complementario;
			this.reintegro = reintegro;
			this.joker = joker;
		}
	}
	/// <summary>
	/// The three parts of the special prize, all as text.
	/// </summary>
	public class PremioEspecial
	{
		[JsonProperty(PropertyName = "decimo")]
		public string Decimo { get; set; }
		[JsonProperty(PropertyName = "fraccion")]
		public string Fraccion { get; set; }
		[JsonProperty(PropertyName = "serie")]
		public string Serie { get; set; }
	}
	/// <summary>
	/// One national-lottery prize row; PremioBillete and PremioDecimo are amounts kept as strings,
	/// and Orden is an integer order value.
	/// </summary>
	public class PremioLoteriaNacional
	{
		[JsonProperty(PropertyName = "id")]
		public int Id { get; set; }
		[JsonProperty(PropertyName = "sorteo_id")]
		public int SorteoId { get; set; }
		[JsonProperty(PropertyName = "clave")]
		public string Clave { get; set; }
		[JsonProperty(PropertyName = "descripcion")]
		public string Descripcion { get; set; }
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "premio_billete")]
		public string PremioBillete { get; set; }
		[JsonProperty(PropertyName = "premio_decimo")]
		[DataMember(EmitDefaultValue = false)]
		public string PremioDecimo { get; set; }
		[JsonProperty(PropertyName = "orden")]
		public int Orden { get; set; }

	}
}
