/*
 * Holds three balance amounts, their total, and that total split into integer and decimal text.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RalsaRex.Models
{
	public class Saldo
	{
		[DataMember(EmitDefaultValue = false)]
		public double saldo_tarjeta { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public double saldo_premios { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public double saldo_no_disponible { get; set; }
		public double saldo_total { get; set; }
		public string SaldoEntero { get; set; }
		public string SaldoDecimal { get; set; }
		/// <summary>
		/// Parameters come in the order no disponible, premios, tarjeta, which differs from the
		/// field order.
		/// </summary>
		public Saldo(double saldo_no_disponible, double saldo_premios, double saldo_tarjeta)
		{
			this.saldo_no_disponible = saldo_no_disponible;
			this.saldo_premios = saldo_premios;
			this.saldo_tarjeta = saldo_tarjeta;
			saldo_total = saldo_no_disponible + saldo_premios + saldo_tarjeta;
			// Printed with invariant culture so any separator is '.', then split: 12.5 gives "12,"
			// and "50", 7 gives "7," and "00", and 3.456 keeps "456" unrounded.
			string[] saldoString = (saldo_no_disponible + saldo_premios + saldo_tarjeta).ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
			SaldoEntero = saldoString[0] + ",";
			if (saldoString.Length > 1)
			{
				SaldoDecimal = saldoString[1];
				if (SaldoDecimal.Length == 1)
				{
					SaldoDecimal += "0";
				}
			}
			else
			{
				SaldoDecimal = "00";
			}
		}
	}
}
