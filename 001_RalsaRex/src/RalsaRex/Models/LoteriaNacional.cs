/*
 * Holds one national lottery number entry: its id, number, draw number, quantity and availability,
 * plus the Comprar, elegidos and celda_cargada fields that no constructor sets.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RalsaRex.Models
{
	public class LoteriaNacional : INotifyPropertyChanged
	{ 
		public event PropertyChangedEventHandler PropertyChanged;
		[DataMember(EmitDefaultValue = false)]
		public string id { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string numero { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string sorteo_numero { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public int cantidad { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string disponible { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public int Comprar { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string ImagenDecimo { get; set; }
		public int elegidos { get; set; }
		public bool celda_cargada { get; set; }
		/// <summary>
		/// Leaves every member at its default, letting a serializer create the object before
		/// filling it.
		/// </summary>
		public LoteriaNacional() { }
		public LoteriaNacional(string id, string numero, string sorteo_numero, int cantidad)
		{
			this.id = id;
			this.numero = numero;
			this.sorteo_numero = sorteo_numero;
			this.cantidad = cantidad;
		}
		/// <summary>
		/// Same as the four-argument constructor but also sets ImagenDecimo; with the shorter one
		/// it stays null.
		/// </summary>
		public LoteriaNacional(string id, string numero, string sorteo_numero, int cantidad, string imgDecimo)
		{
			this.id = id;
			this.numero = numero;
			this.sorteo_numero = sorteo_numero;
			this.cantidad = cantidad;
			ImagenDecimo = imgDecimo;
		}
	}
}
