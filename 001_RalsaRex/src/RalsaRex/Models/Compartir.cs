/*
 * Holds one share of a play as exchanged in JSON: JsonProperty maps each snake_case key onto a
 * PascalCase property, while Estado and ImagenUsuario carry no key attribute and bind by their own
 * names. Porcentaje and DeletedAt are typed object, so they accept whatever JSON value type
 * arrives.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RalsaRex.Models
{
    public class Compartir
    {
		[JsonProperty(PropertyName = "id")]
		public int Id { get; set; }
		[JsonProperty(PropertyName = "jugada_id")]
		public int JugadaId { get; set; }
		[JsonProperty(PropertyName = "nombre_invitado")]
		[DataMember(EmitDefaultValue = false)]
		public string NombreInvitado { get; set; }
		[JsonProperty(PropertyName = "invitado_id")]
		public int InvitadoId { get; set; }
		[JsonProperty(PropertyName = "porcentaje")]
		[DataMember(EmitDefaultValue = false)]
		public object Porcentaje { get; set; }
		[JsonProperty(PropertyName = "aceptada")]
		public int Aceptada { get; set; }
		[JsonProperty(PropertyName = "premio")]
		public string Premio { get; set; }
		[JsonProperty(PropertyName = "deleted_at")]
		[DataMember(EmitDefaultValue = false)]
		public object DeletedAt { get; set; }
		public string Estado { get; set; }
		public string ImagenUsuario { get; set; }
    }
}
