/*
 * Holds one date as separate day, month and weekday strings plus a full date string, with no JSON
 * key mapping.
 */
using System.Runtime.Serialization;

namespace RalsaRex.Models
{
    public class JuegosFechas
    {
		[DataMember(EmitDefaultValue = false)]
		public string Dia { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string Mes { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string DiaSemana { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string FechaString { get; set; }
	}
}
