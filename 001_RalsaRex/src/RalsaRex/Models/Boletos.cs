/*
 * Holds the shapes that Newtonsoft.Json fills from the API's JSON for a ticket and the data
 * hanging from it. Boletos is the root. Its JsonProperty attributes map snake_case keys onto
 * properties and pull in the bet list, play values, simulation, check result, subscription, order
 * and invitations. Its many unattributed flags and texts get a value only from a JSON key that
 * matches their own name, or from code that sets them. ComprobadorJugada and its child classes
 * carry the check result for each bet and for the auxiliary prizes, and Invitado and Cliente carry
 * person data.
 */
using RalsaRex.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using CalnoNex.Models;

namespace RalsaRex.Models
{
    public class Boletos:INotifyPropertyChanged,IJugada
    {
        /// <summary>
        /// EsEscanedo and millon are public fields with no JsonProperty. Newtonsoft still reads and
        /// writes public fields, matching a JSON key of the same name without regard to case, so
        /// millon stays null unless such a key or other code sets it.
        /// </summary>
        public bool EsEscanedo;
        public ElMillon millon = null;
        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("pedido_id")]
        public int PedidoId { get; set; }

        [JsonProperty("cliente_id")]
        public int ClienteId { get; set; }

        [JsonProperty("validada")]
        public int Validada { get; set; }

        [JsonProperty("juego_id")]
        public int JuegoId { get; set; }

        /// <summary>
        /// Kept as the raw string from "fecha_sorteo"; obtenerFecha turns it into a DateTime on
        /// demand.
        /// </summary>
        [JsonProperty("fecha_sorteo")]
        public  string FechaSorteo { get; set; }

        [JsonProperty("precio")]
        [DataMember (EmitDefaultValue=false)]
        public double Precio { get; set; }

        [JsonProperty("creado_el")]
        public string Creado_el { get; set; }

        /// <summary>
        /// Premiado has no JsonProperty, so it is filled only from a JSON key named like the
        /// property (case ignored); otherwise it keeps false until code sets it.
        /// </summary>
        public bool Premiado { get; set; }


        [JsonProperty("apuestas")]
        public List<Apuesta> Apuestas { get; set; }
        /// <summary>
        /// The "apuestas" key goes only to Apuestas, so ApuestasOriginal is not filled from it and
        /// stays null unless code or a key matching its own name sets it.
        /// </summary>
        public List<Apuesta> ApuestasOriginal { get; set; }
        /// <summary>
        /// Nullable, so a missing or null "numero_apuestas" leaves null instead of 0, which tells
        /// an absent count apart from a real zero.
        /// </summary>
        [JsonProperty("numero_apuestas")]
        public int? NumApuestas { get; set; }

        /// <summary>
        /// jugada_relacionada_id and jugada_maestra_id carry no JsonProperty, but their names
        /// already match snake_case keys, so Newtonsoft maps them by name.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string jugada_relacionada_id { get; set; }

        public string jugada_maestra_id { get; set; }

        [JsonProperty("compartida")]
        public string Compartida { get; set; }

        [JsonProperty("publica")]
        public int Publica { get; set; }

        //Flags para mostrar botones y elementos de la UI
        public bool CompartidaActiva { get; set; }
        public bool CompartidoSinPremio { get; set; }
        public bool CompartidoConPremio { get; set; }
        public bool Abonado1 { get; set; }
        public string Nombre { get; set; }
        public bool Abonado2 { get; set; }
        public bool ApuestaPasada { get; set; }
        public bool Abonado3 { get; set; }
        public bool PuedeCompartir { get; set; }
        public bool PuedeAbonarse { get; set; }
        public bool MasApuestas { get; set; }
        public string TituloPrecio { get; set; }
        public string Mensaje { get; set; }
        public string CombinacionGanadora { get; set; }
        public string Fecha { get; set; }
        public string FechaBoleto { get; set; }
        public string Icono { get; set; }
        public double PremioTotal { get; set; }
        public String TxtAbonarse { get; set; }
        public String TxtCompartir { get; set; }
        public Boolean VisibleRepetir { get; set; }
        public Boolean VisibleAbonarse { get; set; }
        [JsonProperty("link")]
        public string Link { get; set; }
        public string ImagenCompartir { get; set; }
        public string ImagenAbonarse { get; set; }
        /// <summary>
        /// Groups the extra values of the play, kept as strings, plus the nested Pleno15 lists, all
        /// under the "valores_jugada" key.
        /// </summary>
        [JsonProperty("valores_jugada")]
        [DataMember(EmitDefaultValue = false)]
        public ValoresJugada valores_jugada { get; set; }
        /// <summary>
        /// The JSON key is singular while the property is plural. Because the constructor already
        /// holds an instance, Newtonsoft's default handling fills that existing object when the key
        /// holds an object, and a JSON null replaces it with null.
        /// </summary>
        [JsonProperty("simulacion")]
        public Simulaciones simulaciones { get; set; }
        [JsonProperty("miniaturas")]
        public List<Miniatura> Miniaturas { get; set; }
        [JsonProperty("invitaciones")]
        public List<Compartir> Invitaciones { get; set; }
        /// <summary>
        /// The draw the ticket belongs to, read from "sorteo" as a Juegos object.
        /// </summary>
        [JsonProperty("sorteo")]
        public Juegos Sorteo { get; set; }
        [JsonProperty("abono")]
        public Abono Abono { get; set; }
        public string ImagenDecimo { get; set; }
        [JsonProperty("count_invitaciones_aceptadas")]
        public int CountInvitacionesAceptadas { get; set; }

        [JsonProperty("importe_donacion")]
        public double Importe_donacion { get; set; }
        [JsonProperty("pedido")]
        public Pedido Pedido { get; set; }

        public ElMillon LluviaMillones { get; set; }
        /// <summary>
        /// Filled from "comprobador_jugada"; stays null when the JSON carries no check result.
        /// </summary>
        [JsonProperty("comprobador_jugada")]
        public ComprobadorJugada Comprobador { get; set; }

        /// <summary>
        /// Newtonsoft uses this public parameterless constructor, so every deserialized Boletos
        /// starts with a non-null simulaciones before the JSON is applied.
        /// </summary>
        public Boletos()
        {
            simulaciones = new Simulaciones();
        }
        /// <summary>
        /// Parses FechaSorteo through CalendarioUtils on every call and caches nothing, so a
        /// changed FechaSorteo shows up in the next result.
        /// </summary>
        public DateTime obtenerFecha()
        {
            return CalendarioUtils.ObtenerFechaDatetime(FechaSorteo);
        }
    }
    /// <summary>
    /// Result of checking the ticket. It holds a prize flag, totals per category, per-bet results,
    /// auxiliary prizes, related plays and auxiliary values, each from its own snake_case key.
    /// </summary>
    public class ComprobadorJugada
    {
        [JsonProperty("jugada_premiada")]
        public bool JugadaPremiada { get; set; }

        [JsonProperty("juego_id")]
        public long JuegoId { get; set; }

        [JsonProperty("categorias")]
        public List<Categoria> Categorias { get; set; }

        /// <summary>
        /// An array of ComprobadorJugadaApuesta. Boletos.Apuestas is a List&lt;Apuesta&gt; under
        /// the same key name one level higher, so the two never collide.
        /// </summary>
        [JsonProperty("apuestas")]
        public ComprobadorJugadaApuesta[] Apuestas { get; set; }

        [JsonProperty("premios_auxiliares")]
        public PremioAuxiliar[] PremiosAuxiliares { get; set; }

        [JsonProperty("jugadas_relacionadas")]
        public List<JugadasRelacionada> JugadasRelacionadas { get; set; }
        [JsonProperty("valores_auxiliares")]
        public ComprobadorApuestaValoresAuxiliares ValoresAuxiliares { get; set; }
    }
    /// <summary>
    /// One related play inside the check. The category here is a long and the prize amount is text,
    /// so convert ImportePremio before doing arithmetic with it.
    /// </summary>
    public class JugadasRelacionada
    {
        [JsonProperty("juego_id")]
        public long JuegoId { get; set; }

        [JsonProperty("categoria")]
        public long Categoria { get; set; }

        [JsonProperty("acertado")]
        public string Acertado { get; set; }

        [JsonProperty("importe_premio")]
        public string ImportePremio { get; set; }
    }
    /// <summary>
    /// The JSON "categoria" lands in Numero and "total" in Total, both as int.
    /// </summary>
    public class Categoria
    {
        [JsonProperty("categoria")]
        public int Numero { get; set; }

        [JsonProperty("total")]
        public int Total { get; set; }
    }

    /// <summary>
    /// Categoria and ImportePremio are strings, so Newtonsoft stores a JSON number or string in
    /// them as text, for example 12.5 becomes "12.5".
    /// </summary>
    public class ComprobadorJugadaApuesta
    {
        [JsonProperty("importe_premio")]
        public string ImportePremio { get; set; }

        [JsonProperty("categoria")]
        public string Categoria { get; set; }

        [JsonProperty("acertados")]
        public Acertado[] Acertados { get; set; }

        [JsonProperty("valores_auxiliares")]
        public ComprobadorApuestaValoresAuxiliares ValoresAuxiliares { get; set; }
    }
    /// <summary>
    /// The same type serves the ticket-level and the per-bet auxiliary values; either list stays
    /// null when its key is missing.
    /// </summary>
    public class ComprobadorApuestaValoresAuxiliares
    {
        [JsonProperty("estrellas")]
        public List<Estrella> Estrellas { get; set; }
        /// <summary>
        /// Read from the "pleno_15" key into a list of Pleno_15 entries, each pairing a position
        /// with its hit value.
        /// </summary>
        [JsonProperty("pleno_15")]
        public List<Pleno_15> Pleno_Al_15 { get; set; }
    }
    /// <summary>
    /// The "posicion" key lands in the English-named Position property.
    /// </summary>
    public class Estrella
    {
        [JsonProperty("posicion")]
        public long Position { get; set; }

        [JsonProperty("acertado")]
        public string Acertado { get; set; }
    }
    public class Pleno_15
    {
        [JsonProperty("posicion")]
        public long Posicion { get; set; }

        [JsonProperty("acertado")]
        public string Acertado { get; set; }

    }
    /// <summary>
    /// An auxiliary prize with a type label, an amount kept as text and a list of hits.
    /// ComprobadorJugadaApuesta holds its hits as an array instead.
    /// </summary>
    public class PremioAuxiliar
    {
        [JsonProperty("tipo")]
        public string Tipo { get; set; }

        [JsonProperty("importe_premio")]
        public string ImportePremio { get; set; }

        [JsonProperty("acertados")]
        public List<Acertado> Acertados { get; set; }
    }
    /// <summary>
    /// Pairs a position with the hit value; the JSON "acertado" key lands in NumeroAcertado.
    /// </summary>
    public class Acertado
    {
        [JsonProperty("posicion")]
        public long Posicion { get; set; }

        [JsonProperty("acertado")]
        public string NumeroAcertado { get; set; }
    }
    /// <summary>
    /// Aceptada is an int flag, and the nested Invitado gives the invited person's full data next
    /// to the flat NombreInvitado.
    /// </summary>
    public class Primeras_invitaciones
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("jugada_id")]
        public int JugadaId { get; set; }

        [JsonProperty("invitado_id")]
        public int InvitadoId { get; set; }

        [JsonProperty("aceptada")]
        public int Aceptada { get; set; }

        [JsonProperty("premio")]
        public string Premio { get; set; }

        /// <summary>
        /// Typed object, so a JSON null stays null and any other value keeps the runtime type
        /// Newtonsoft gives that token.
        /// </summary>
        [JsonProperty("deleted_at")]
        public object DeletedAt { get; set; }

        [JsonProperty("nombre_invitado")]
        public string NombreInvitado { get; set; }

        [JsonProperty("invitado")]
        public Invitado Invitado { get; set; }
    }
    /// <summary>
    /// The invited person, with a nested Cliente under the "cliente" key.
    /// </summary>
    public class Invitado
    {
        [JsonProperty("cliente_id")]
        public int ClienteId { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("apellido_1")]
        public string Apellido1 { get; set; }

        [JsonProperty("apellido_2")]
        public string Apellido2 { get; set; }

        [JsonProperty("identificacion")]
        public string Identificacion { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("fecha_nacimiento")]
        public string FechaNacimiento { get; set; }

        [JsonProperty("numero_cuenta_bancaria")]
        public string NumeroCuentaBancaria { get; set; }

        [JsonProperty("cuenta_verificada")]
        public int CuentaVerificada { get; set; }

        [JsonProperty("telefono")]
        public string Telefono { get; set; }

        [JsonProperty("direccion")]
        public string Direccion { get; set; }

        [JsonProperty("ciudad")]
        public string Ciudad { get; set; }

        [JsonProperty("codigo_postal")]
        public string CodigoPostal { get; set; }

        [JsonProperty("provincia")]
        public string Provincia { get; set; }

        [JsonProperty("es_seguro")]
        public int EsSeguro { get; set; }

        /// <summary>
        /// Typed object here, while Cliente.credit_card is a string for the same key name.
        /// </summary>
        [JsonProperty("credit_card")]
        public object CreditCard { get; set; }

        [JsonProperty("cliente")]
        public Cliente Cliente { get; set; }
    }
    /// <summary>
    /// A subscription linked to a play and an order. Desde and Hasta stay raw strings, and the
    /// cancel and renew fields are object so they accept null or any JSON value.
    /// </summary>
    public class Abono
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("cliente_id")]
        public int ClienteId { get; set; }

        [JsonProperty("jugada_id")]
        public int JugadaId { get; set; }

        [JsonProperty("desde")]
        public string Desde { get; set; }

        [JsonProperty("hasta")]
        public string Hasta { get; set; }

        [JsonProperty("numero_semanas")]
        public int NumeroSemanas { get; set; }

        [JsonProperty("cancelado_el")]
        public object CanceladoEl { get; set; }

        [JsonProperty("cancelado_por")]
        public object CanceladoPor { get; set; }

        [JsonProperty("renovado_por")]
        public object RenovadoPor { get; set; }

        [JsonProperty("cobrado")]
        public int Cobrado { get; set; }
        [JsonProperty("pedido_id")]
        public int PedidoId { get; set; }
    }
   
    /// <summary>
    /// Simulated prize amounts for a draw and a play. Every double and int stays 0 when its key is
    /// missing.
    /// </summary>
    public class Simulaciones
    {
        [JsonProperty("sorteo_id")]
        [DataMember(EmitDefaultValue = false)]
        public int SorteoId { get; set; }

        [JsonProperty("jugada_id")]
        [DataMember(EmitDefaultValue = false)]
        public int JugadaId { get; set; }

        [JsonProperty("reintegro_premio")]
        [DataMember(EmitDefaultValue = false)]
        public double ReintegroPremio { get; set; }

        [JsonProperty("joker_premio")]
        [DataMember(EmitDefaultValue = false)]
        public double JokerPremio { get; set; }

        [JsonProperty("premio")]
        [DataMember(EmitDefaultValue = false)]
        public double Premio { get; set; }

        [JsonProperty("premio_impuestos")]
        [DataMember(EmitDefaultValue = false)]
        public double PremioImpuestos { get; set; }
    }

    /// <summary>
    /// Each extra value of a play is kept as a string, and pleno_15 nests a Pleno15.
    /// </summary>
    public class ValoresJugada
    {
        [JsonProperty("reintegro")]
        [DataMember(EmitDefaultValue = false)]
        public string Reintegro { get; set; }

        [JsonProperty("joker")]
        [DataMember(EmitDefaultValue = false)]
        public string Joker { get; set; }

        [JsonProperty("clave")]
        [DataMember(EmitDefaultValue = false)]
        public string Clave { get; set; }

        [JsonProperty("serie")]
        [DataMember(EmitDefaultValue = false)]
        public string Serie { get; set; }

        [JsonProperty("fraccion")]
        [DataMember(EmitDefaultValue = false)]
        public string Fraccion { get; set; }
        [JsonProperty("pleno_15")]
        [DataMember(EmitDefaultValue = false)]
        public Pleno15 Pleno_15 { get; set; }

    }

    /// <summary>
    /// The JSON keys "1" and "2" cannot be C# names, so they map to uno and dos. For example
    /// {"1":["a"],"2":["b"]} gives uno = ["a"] and dos = ["b"].
    /// </summary>
    public class Pleno15
    {
        [JsonProperty("1")]
        [DataMember(EmitDefaultValue = false)]
        public List<string> uno { get; set; }
        [JsonProperty("2")]
        [DataMember(EmitDefaultValue = false)]
        public List<string> dos { get; set; }

    }
    public class Apuesta
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("jugada_id")]
        public int JugadaId { get; set; }

        /// <summary>
        /// combinacion and numeros are separate string lists. Only numeros gets an empty list from
        /// the parameterless constructor, so combinacion stays null unless set.
        /// </summary>
        [JsonProperty("combinacion")]
        public List<string> combinacion { get; set; }

        [JsonProperty("numeros")]
        public List<string> numeros { get; set; }

        [JsonProperty("num_numeros")]
        public int NumNumeros { get; set; }

        /// <summary>
        /// Typed object, so the runtime type follows the JSON token: a number arrives as long or
        /// double, text as string, null as null.
        /// </summary>
        [JsonProperty("premio")]
        public object Premio { get; set; }

        [JsonProperty("premio_detalle")]
        public string PremioDetalle { get; set; }

        [JsonProperty("escrutada")]
        public int Escrutada { get; set; }

        [JsonProperty("simulada")]
        public int Simulada { get; set; }

        /// <summary>
        /// Kept as text here, while Boletos.Precio is a double.
        /// </summary>
        [JsonProperty("precio")]
        public string Precio { get; set; }

        [JsonProperty("cancelada")]
        public int Cancelada { get; set; }

        [JsonProperty("cancelada_el")]
        public object CanceladaEl { get; set; }

        [JsonProperty("valores_auxiliares")]
        public Valores_auxiliares valores_auxiliares { get; set; }

        /// <summary>
        /// Used by Newtonsoft, which leaves valores_auxiliares and numeros non-null when their keys
        /// are missing.
        /// </summary>
        public Apuesta()
        {
            valores_auxiliares = new Valores_auxiliares();
            numeros = new List<string>();
        }
        /// <summary>
        /// Stores the given references as they are, without copying. Later changes to the caller's
        /// list show up in numeros, and combinacion stays null.
        /// </summary>
        public Apuesta(Valores_auxiliares auxiliares,List<string> numeros)
        {
            this.valores_auxiliares = auxiliares;
            this.numeros = numeros;
        }
    }

    /// <summary>
    /// Three public fields set only through the constructor; there is no parameterless one.
    /// </summary>
    public class ElMillon
    {
        public string numero;
        public string fecha;
        public int id;

        public ElMillon(string numero,int id, string fecha)
        {
            this.numero = numero;
            this.fecha = fecha;
            this.id = id;
        }
    }
    /// <summary>
    /// Most properties carry no JsonProperty; their snake_case names match the API keys, so
    /// Newtonsoft maps them by name.
    /// </summary>
    public class Cliente
    {
        [DataMember (EmitDefaultValue=false)]
        public string nombre { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string apellido_1 { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string apellido_2 { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string identificacion { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string embajador { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string email { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string fecha_nacimiento { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string cuenta_verificada { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string telefono { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string direccion { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string ciudad { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string codigo_postal { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string provincia { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string es_seguro { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string saldo { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public string numero_cuenta_bancaria { get; set; }
        [JsonProperty("credit_card")]
        [DataMember(EmitDefaultValue = false)]
        public string credit_card { get; set; }
        /// <summary>
        /// Reads the nested "cliente" object as a Saldo, separate from the plain saldo string.
        /// </summary>
        [JsonProperty("cliente")]
        [DataMember(EmitDefaultValue = false)]
        public Saldo saldoAvanzado { get; set; }
        [JsonProperty("email_validado")]
        public int email_validado { get; set; }

        [JsonProperty("telefono_validado")]
        public bool telefono_validado { get; set; }
        [JsonProperty("usos_codigo_embajador")]
        public long UsosCodigoEmbajador { get; set; }
    }
}
