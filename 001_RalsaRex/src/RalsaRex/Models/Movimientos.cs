/*
 * Models one account movement read from JSON: Movimientos holds date, concept, amount, type code
 * and running balance, with a nested Datos giving the order and the amount taken from card and
 * prize balances, and Pedido giving order id, shipping cost, site and shipping method. Movement
 * amounts and balances are strings.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RalsaRex.Models
{
	public class Movimientos
	{
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "id")]
		public int Id { get; set; }
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "fecha")]
		public string Fecha { get; set; }
		/// <summary>
		/// Reads the JSON key concepto_api, so the property name does not match its key.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "concepto_api")]
		public string Concepto { get; set; }
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "importe")]
		public string Importe { get; set; }
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "datos")]
		public Datos Datos { get; set; }
		/// <summary>
		/// An integer code; OperacionesMovimientos.ObtenerOperacionesMovimientos can turn such a
		/// code into a text label.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "tipo_movimiento")]
		public int TipoMovimiento { get; set; }
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "saldo_total")]
		public string SaldoTotal { get; set; }
		/// <summary>
		/// This and the three members below have no JSON key attribute, so Newtonsoft binds them by
		/// their own names.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public string tituloPedido { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string importeEuro { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string saldoEuro { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string pedidoCantidad { get; set; }
	}

	public class Datos
	{
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "pedido")]
		public Pedido Pedido { get; set; }
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "importe")]
		public string Importe { get; set; }
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "resta_de_saldo_tarjeta")]
		public string RestaDeSaldoTarjeta { get; set; }
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "resta_de_saldo_premios")]
		public string RestaDeSaldoPremios { get; set; }
	}

	public class Pedido
	{
		[DataMember(EmitDefaultValue = false)]
		[JsonProperty(PropertyName = "id")]
		public int Id { get; set; }
		[JsonProperty(PropertyName = "gastos_envio")]
		public double Gastos_envio { get; set; }
		[JsonProperty(PropertyName = "sede")]
		public string Sede { get; set; }
		[JsonProperty(PropertyName = "forma_envio")]
		public string Forma_envio { get; set; }
	}
}
